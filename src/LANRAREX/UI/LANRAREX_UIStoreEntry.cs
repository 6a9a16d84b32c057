/*
 * Fills one store row's image, texts and purchase button. The row is set up either as an in-game
 * item, where the button and owned count depend on whether the item is a unique purchase, or as a
 * credit package with an optional promo highlight. Both setups first go through Initialize, which
 * sets the shared fields and rebinds the button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

namespace LANRAREX.UI
{
    public class LANRAREX_UIStoreEntry : MonoBehaviour {

        [SerializeField]
        private Image ProductImage;

        [SerializeField]
        private Image HighlightPanel;

        [SerializeField]
        private TextMeshProUGUI ProductName;

        [SerializeField]
        private TextMeshProUGUI ProductDescription;

        [SerializeField]
        private TextMeshProUGUI ProductOwnedQuantity;

        [SerializeField]
        private Button ProductPurchaseButton;

        [SerializeField]
        private Text ProductPurchaseText;

        public void SetupInGameItemEntry(Sprite product_image, string product_name, string product_description, 
            int product_owned_quantity, 
            string product_price, 
            bool product_unique_purchase, 
            UnityAction purchase_action)
        {
            Initialize(product_image, product_name, product_description, purchase_action);

            // Unique items hide the count. An owned unique item gets a disabled button labelled
            // "purchased". Other items always show their owned count and the price.
            if (product_unique_purchase)
            {
                if (product_owned_quantity > 0)
                {
                    ProductPurchaseButton.interactable = false;
                    ProductOwnedQuantity.text = string.Empty;
                    ProductPurchaseText.text = LocalizationManager.GetLocalizedValue("purchased", "PURCHASED");
                }
                else
                {
                    ProductPurchaseButton.interactable = true;
                    ProductOwnedQuantity.text = string.Empty;
                    ProductPurchaseText.text = product_price;
                }
            }
            else
            {
                ProductPurchaseButton.interactable = true;
                ProductOwnedQuantity.text = product_owned_quantity.ToString();
                ProductPurchaseText.text = product_price;
            }
        }

        public void SetupCreditPackageEntry(Sprite product_image, string product_name, string product_description,
            string product_price,
            UnityAction purchase_action,
            string is_promo)
        {
            Initialize(product_image, product_name, product_description, purchase_action);

            ProductPurchaseButton.interactable = true;
            ProductOwnedQuantity.text = string.Empty;
            ProductPurchaseText.text = product_price;
            // The highlight is hidden only when is_promo is exactly "N". Any other value, such as
            // "Y" or "n", shows it, and a null value throws.
            HighlightPanel.enabled = is_promo.Equals("N") ? false : true;
            ProductDescription.text = product_description;
        }

        private void Initialize(Sprite product_image, string product_name, string product_description, UnityAction purchase_action)
        {
            this.ProductImage.sprite = product_image;
            this.ProductName.text = product_name;
            this.ProductDescription.text = product_description;

            // Old listeners are removed so that a reused row fires only the newest purchase
            // action.
            this.ProductPurchaseButton.onClick.RemoveAllListeners();
            this.ProductPurchaseButton.onClick.AddListener(purchase_action);
        }
    }
}
