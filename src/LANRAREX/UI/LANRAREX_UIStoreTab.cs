/*
 * Shows or hides a tab's scroll arrows from a scroll position and exposes its scroll rect and mask
 * rectangle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LANRAREX.UI
{
    public class LANRAREX_UIStoreTab : MonoBehaviour {

        [SerializeField]
        private GameObject LeftArrow;

        [SerializeField]
        private GameObject RightArrow;

        [SerializeField]
        private ScrollRect AttachedScrollRect;

        [SerializeField]
        private RectTransform MaskSize;

        public ScrollRect GetScrollRect
        {
            get
            {
                return this.AttachedScrollRect;
            }
        }

        public RectTransform GetRectTransform
        {
            get
            {
                return this.MaskSize;
            }
        }

        public void Adjust(Vector2 vector)
        {
            // x is read as a horizontal position from 0 to 1. At 0 only the right arrow shows, at
            // 1 only the left arrow shows, and between the two both show.
            LeftArrow.SetActive((vector.x > 0) ? true : false);
            RightArrow.SetActive((vector.x < 1) ? true : false);
        }
    }
}
