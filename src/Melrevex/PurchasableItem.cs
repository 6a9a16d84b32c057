/*
 * One vehicle colour item in the shop. It holds its id, type, colour, price and button, tracks
 * whether it is owned and what its status is, and applies its material to the preview renderers.
 * InventoryManager calls Setup when the inventory loads or a purchase succeeds, Equip to move the
 * equipped mark, and PreviewProduct to show the item.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LANRAREX.Purchasing;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Melrevex
{
    [System.Serializable]
    public class PurchasableItem : MonoBehaviour
    {
        public string product_id;
        public VehicleType attribute_type;
        public VehicleColor attribute_color;

        [SerializeField] Material material;
        [SerializeField] Material nonTelderiaMaterial;

        [SerializeField] VehiclePreviewer renderer_holder;

        private ProductStatus product_status = ProductStatus.UNPURCHASED;
        public Button button;

        public bool default_preview;

        public ObscuredFloat price;
        /// <summary>
        /// Owned flag, kept apart from product_status so that Equip(false) can fall back to
        /// PURCHASED or UNPURCHASED.
        /// </summary>
        bool purchased;

        [SerializeField] UnityEvent OnPurchase;

        public void Setup(bool set_purchased)
        {
            purchased = set_purchased;

            if (purchased)
            {
                // Owned items of these three types start as PURCHASED and need an explicit equip;
                // owned items of any other type become EQUIPPED at once.
                if (attribute_type.Equals(VehicleType.FERRARI)
                    || attribute_type.Equals(VehicleType.MCLAREN)
                    || attribute_type.Equals(VehicleType.LAMBORGHINI))
                {
                    product_status = ProductStatus.PURCHASED;
                }
                else
                {
                    product_status = ProductStatus.EQUIPPED;
                }

                // Fires on every Setup(true), including when the inventory loads, not only on a
                // new purchase.
                OnPurchase.Invoke();
            }
            else product_status = ProductStatus.UNPURCHASED;
        }

        public void Equip(bool toggle)
        {
            if (toggle) product_status = ProductStatus.EQUIPPED;
            else product_status = (purchased) ? ProductStatus.PURCHASED : ProductStatus.UNPURCHASED;
        }

        public ProductStatus GetProductStatus()
        {
            return product_status;
        }

        public void PreviewProduct()
        {
            // For LAMBORGHINI outside Malaysia, nonTelderiaMaterial is used if it is set, as in
            // VehicleElement.Activate; otherwise material applies.
            if(attribute_type.Equals(VehicleType.LAMBORGHINI) && !LocalizationManager.instance.SelectedCountry.Equals(LocalizationManager.Country.MYS) && nonTelderiaMaterial != null)
            {
                foreach (MeshRenderer e in renderer_holder.GetRenderers())
                {
                    e.material = nonTelderiaMaterial;
                }
            }
            else
            {
                foreach (MeshRenderer e in renderer_holder.GetRenderers())
                {
                    e.material = material;
                }
            }
        }
    }
}
