/*
 * Pairs a UI Button with a MenuState value, serializable for Inspector lists.
 */
using UnityEngine.UI;

namespace Melrevex
{
	[System.Serializable]
	public class MenuButtons
	{
		public MenuState ButtonMenuState;
		public Button ButtonObject;
	}
}
