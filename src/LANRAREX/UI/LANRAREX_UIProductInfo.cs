/*
 * Holds a product's id, sprite and unique-purchase flag, set in the inspector and exposed through
 * read-only getters.
 */
using System;
using UnityEngine;

namespace LANRAREX.UI
{
    [Serializable]
    public class LANRAREX_UIProductInfo
    {
        public string GetProductID
        {
            get
            {
                return this.ProductID;
            }
        }

        public Sprite GetProductSprite
        {
            get
            {
                return this.ProductSprite;
            }
        }

        public bool GetProductUniquePurchase
        {
            get
            {
                return this.ProductUniquePurchase;
            }
        }

        /// <summary>
        /// These private fields are serialized so they can be set in the inspector while code can
        /// only read them.
        /// </summary>
        [SerializeField]
        private string ProductID;

        [SerializeField]
        private Sprite ProductSprite;

        [SerializeField]
        private bool ProductUniquePurchase;
    }
}
