/*
 * One panel per vehicle type on the selection screen. ToggleSelectionUI shows the panel and its
 * indicator only when the given type matches this panel's own type, so sending one type to every
 * panel leaves only its panel visible. ActivateItem makes the chosen item's button
 * non-interactable and every other one interactable. Setup stores a stat definition and animator
 * that nothing else in this class reads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Melrevex
{
    [System.Serializable]
    public class VehicleSelectionUIPanel: MonoBehaviour
    {
        [SerializeField]
        private VehicleType ObjectVehicleType;

        [SerializeField]
        private GameObject PanelObject;

        [SerializeField]
        private GameObject PositionalIndicator;

        [SerializeField]
        private List<PurchasableItem> PanelItems;

        private Animator StatsAnimator;
        private VehicleStatDefinition RetrievedStatDefinition;

        public void Setup(VehicleStatDefinition retrieved_definition, Animator stat_animator)
        {
            RetrievedStatDefinition = retrieved_definition;
            StatsAnimator = stat_animator;
        }

        public List<PurchasableItem> GetPurchasableItems()
        {
            return PanelItems;
        }

        public VehicleType GetPanelType()
        {
            return ObjectVehicleType;
        }

        public void ToggleSelectionUI(VehicleType vehicle_type)
        {
            PanelObject.SetActive(ObjectVehicleType.Equals(vehicle_type));
            PositionalIndicator.SetActive(ObjectVehicleType.Equals(vehicle_type));
        }

        /// <summary>
        /// If the item matches none in the list, every button becomes interactable.
        /// </summary>
        public void ActivateItem(PurchasableItem item)
        {
            foreach(PurchasableItem _item in PanelItems)
            {
                _item.button.interactable = !_item.Equals(item);
            }
        }
    }
}
