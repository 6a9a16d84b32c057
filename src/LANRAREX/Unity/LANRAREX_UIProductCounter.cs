/*
 * Writes an item count into a text field, wrapped in the configured prefix and suffix, once at
 * Start and again whenever UpdateProductCounters is called.
 */
using LANRAREX.Purchasing;
using TMPro;
using UnityEngine;
using LANRAREX.Unity;

namespace LANRAREX.Unity
{
    public class LANRAREX_UIProductCounter : MonoBehaviour {

        [SerializeField]
        private ProductIdentifier ProductID;

        [SerializeField]
        private TextMeshProUGUI ProductCounter;

        [SerializeField]
        private string RTFPrefix;
        [SerializeField]
        private string RTFSuffix;

        void Start () {
            UpdateProductCounters();
        }

        public void UpdateProductCounters()
        {
            // Only Credit is handled; any other identifier leaves the text unchanged. For example,
            // prefix "x", count 120 and suffix "!" give "x120!".
            switch (ProductID)
            {
                case ProductIdentifier.Credit:
                    ProductCounter.text = string.Format("{0}{1}{2}", this.RTFPrefix, Game.Manager.GetItemCount(ProductID), this.RTFSuffix);
                    break;
            }
        }
    }
}
