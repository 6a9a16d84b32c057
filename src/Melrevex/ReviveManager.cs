/*
 * Runs the revive offer shown when a run ends by crash or timeout. The cost comes from the current
 * level number, and a revive asks Game.Manager to retry the level, taking back the remaining
 * credit count it returns. Start builds two lookups from the inspector entries (entry id to that
 * entry's UI objects, and type plus colour to id) and fills the owned-id list. On success,
 * DoRevive closes the panel, fires the revive events and then opens a reselection swipe whose
 * scroll steps map onto the owned vehicle types. SaveSelection writes the chosen type and colour
 * to prefs.
 */
using System.Collections.Generic;
using MelrevexException;
using UnityEngine;
using UnityEngine.UI;
using LANRAREX.Unity;
using LANRAREX.Audio;
using LANRAREX.Purchasing;
using LANRAREX.Classes;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

namespace Melrevex{
	public class ReviveManager : MonoBehaviour{

		[SerializeField] private GameObject MainPanel;
		[SerializeField] private GameObject UIBlocker;
		[SerializeField] private GameObject ReselectVehiclePanel;
		[SerializeField] private List<GameObject> AvailableButtons;
		[SerializeField] private List<GameObject> AvailableStatHolders;

		[SerializeField] private Text TitleText;
		[SerializeField] private Text DescriptionUIText;
		[SerializeField] private Text ReviveCostUIText;

		[SerializeField] private UnityEngine.Events.UnityEvent SuccessfulRevive;
		[SerializeField] private UnityEngine.Events.UnityEvent CancelledRevive;

		[SerializeField] private RectTransform ReselectVehicleSwipePanel;
		[SerializeField] private List<ReselectVehicleEntry> ReselectVehicleEntries;
		[SerializeField] private RectTransform ReselectVehicleSwipeHolder;
		[SerializeField] private SnappingScrollRect SnappingScrollRectReference;

		[SerializeField] private string DeadTitle;
		[SerializeField] private string OutOfTimeTitle;

		/// <summary>
		/// Maps an entry id to its object list. PrepSuccessfulRevive reads indexes 0 to 4 (owned
		/// text, select buttons, image, stat holder, empty text), so each list needs at least five
		/// objects.
		/// </summary>
		private Dictionary<int, List<GameObject>> ReselectVehicleEntriesLookupTable = new Dictionary<int, List<GameObject>>();
		/// <summary>
		/// Maps type, then colour, to entry id. Start gives every enum type an inner dictionary, so
		/// indexing by type finds an entry even when no entry uses that type.
		/// </summary>
		private Dictionary<VehicleType, Dictionary<VehicleColor, int>> VehicleIDLookupList = new Dictionary<VehicleType, Dictionary<VehicleColor, int>>();
		private List<int> OwnedObjects = new List<int>();
		private List<VehicleType> AvailableVehicleTypes = new List<VehicleType>();

		private VehicleType SelectedType;
		private VehicleColor SelectedColor;

		private bool deaded;
		/// <summary>
		/// True while a Retry request is in flight. DoRevive ignores calls until a callback clears
		/// it, so repeated taps send one request.
		/// </summary>
		private bool pending;

		/// <summary>
		/// Held as an ObscuredInt from the anti-cheat library rather than a plain int.
		/// </summary>
		private ObscuredInt ReviveCost = 1;

		private HorizontalLayoutGroup ReselectVehicleSwipePanelLayoutGroup;

		void Start(){
			foreach(VehicleType vehicle_type in System.Enum.GetValues(typeof(VehicleType))){
				VehicleIDLookupList[vehicle_type] = new Dictionary<VehicleColor, int>();
			}

			// Two entries with the same type and colour make Add throw and stop Start. A repeated
			// id just overwrites the earlier object list.
			foreach(ReselectVehicleEntry Entry in ReselectVehicleEntries){
				ReselectVehicleEntriesLookupTable[Entry.get_id] = Entry.get_objects;
				VehicleIDLookupList[Entry.get_type].Add(Entry.get_color, Entry.get_id);
			}

			// The owned list starts from these fixed ids through the setter. The inventory
			// callback then appends every reported id that parses as an int, skips non-numeric
			// ids, and can add the same id twice.
			SetupUserInventory = new List<int> { 5001,5002,5003 };
			Game.Manager.SetupPlayerInventory((string id, int quantity) => {
				print("Parsing...");
				int revive_object_id = -1;
				if(int.TryParse(id, out revive_object_id)){
					print("Adding! : " + id);
					OwnedObjects.Add(revive_object_id);
				}
				return;
			},()=>{
				return;
			});
		}

		/// <summary>
		/// Replaces the owned list with the given list object itself, dropping anything gathered
		/// before.
		/// </summary>
		public List<int> SetupUserInventory{
			set{
				OwnedObjects = value;
			}
		}

		public void SetReviveCost(int revivecost){
			ReviveCost = revivecost;
		}

		/// <summary>
		/// Stores the cost and shows it in the cost text. DoRevive compares the credit count
		/// against this stored value.
		/// </summary>
		public void SetupRevivePanel(int level_revive_cost, UnityEngine.Events.UnityAction revive_action){
			SetReviveCost(level_revive_cost);

			ReviveCostUIText.text = ReviveCost.ToString();
			ReviveCost = level_revive_cost;
		}

		public void TogglePanel(bool toggle, bool dead = true){
			if(toggle){
				TitleText.text = dead ? DeadTitle : OutOfTimeTitle;
				deaded = dead;
				// The cost equals the saved CURRENTLEVEL number, or 1 when unset, so level 7 asks
				// for 7 credits.
				SetupRevivePanel(ObscuredPrefs.GetInt("CURRENTLEVEL", 1), null); 
			}

			UIBlocker.SetActive(toggle);
			MainPanel.SetActive(toggle);

			// The reselection panel is hidden on both open and close; only PrepSuccessfulRevive
			// shows it.
			ReselectVehiclePanel.SetActive(false);
		}

		/// <summary>
		/// Same visible effect as TogglePanel(false), without touching the title or cost.
		/// </summary>
		public void TogglePanelOff(){
			UIBlocker.SetActive(false);
			MainPanel.SetActive(false);

			ReselectVehiclePanel.SetActive(false);
		}


		/// <summary>
		/// Checks the credit count first. A short balance shows a message whose button opens the
		/// shop, and no request is sent.
		/// </summary>
		public void DoRevive(){
			if(!pending){
					if(Game.Manager.GetItemCount(ProductIdentifier.Credit) < ReviveCost){
						Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("revive", "Revive"), LocalizationManager.GetLocalizedValue("more_gems_repair","You need more gems to request repairs."),()=>{
							Game.Manager.ToggleShop(true);
						});
					}
					else{
						pending = true;

						// The level number is sent as a string, and the success callback receives
						// the remaining credit count.
						Game.Manager.Retry(ObscuredPrefs.GetInt("CURRENTLEVEL", 1).ToString(), (int remaining_credits) =>{
							pending = false;

							// The local credit count is overwritten with the returned value rather
							// than decremented.
							Game.Manager.UpdateItemCount(new Dictionary<ProductIdentifier, ObscuredInt>(){ { ProductIdentifier.Credit, remaining_credits } });
							Game.Manager.UpdateProductCounters();
							
							// Order matters here. TogglePanel(false) hides the reselect panel, so
							// PrepSuccessfulRevive must run after it to leave that panel visible.
							TogglePanel(false, true);
							TriggerSuccessfulRevive();
							PrepSuccessfulRevive();
						},(Error error) =>{
							pending = false;
							Game.Manager.ToggleMessage(true, LocalizationManager.GetLocalizedValue("error", "Error [" + error.error_code + "]"), error.error_message);
							// Retry re-enters DoRevive, which proceeds because pending was already
							// cleared. Cancel fires CancelledRevive instead.
							Game.Manager.ToggleRetryAPI(true, false, ()=>{
								DoRevive();
							},()=>{
								pending = false;
								CancelledRevive.Invoke();
							});
						});
					}
			}
		}

		/// <summary>
		/// Greys out every entry, then re-enables the owned ones and collects one button, stat
		/// holder and type per owned vehicle type, in owned-list order. It then restores the saved
		/// type and colour and sizes the swipe panel.
		/// </summary>
		private void PrepSuccessfulRevive(){
			ReselectVehiclePanel.SetActive(true);

			AvailableButtons.Clear();
            AvailableStatHolders.Clear();
			AvailableVehicleTypes.Clear();
			
			foreach(KeyValuePair<int, List<GameObject>> ReselectVehicleEntry in ReselectVehicleEntriesLookupTable){
				ReselectVehicleEntry.Value[0].SetActive(false);		//Owned Text
				ReselectVehicleEntry.Value[1].SetActive(false);		//SelectButtons
				ReselectVehicleEntry.Value[2].GetComponent<Image>().raycastTarget = false;		//Image
				ReselectVehicleEntry.Value[4].SetActive(true);		//Empty Text
			}
			foreach(int id in OwnedObjects){
				print("Owned id : " + id);
				// An owned id with no entry in the lookup table throws KeyNotFoundException here.
				ReselectVehicleEntriesLookupTable[id][0].SetActive(true);		//Owned Text
				ReselectVehicleEntriesLookupTable[id][2].GetComponent<Image>().raycastTarget = true;		//Image
				ReselectVehicleEntriesLookupTable[id][4].SetActive(false);		//Empty Text

				// Only a type's first owned id adds its button and stat holder, so a repeated id
				// or a second colour keeps the three lists in step.
				foreach(VehicleType Type in System.Enum.GetValues(typeof(VehicleType))){
					if(VehicleIDLookupList[Type].ContainsValue(id) && !AvailableVehicleTypes.Contains(Type)){
						AvailableVehicleTypes.Add(Type);
						AvailableButtons.Add(ReselectVehicleEntriesLookupTable[id][1]);
						AvailableStatHolders.Add(ReselectVehicleEntriesLookupTable[id][3]);
					}
				}
			}

			SelectedColor = VehicleColor.CHOICE_ONE;
			// Matching is case-insensitive, and a saved string naming no colour leaves CHOICE_ONE.
			// The type loop below falls back to LAMBORGHINI the same way.
			string color_reselection = ObscuredPrefs.GetString("COLORSELECTION", VehicleColor.CHOICE_ONE.ToString());
			foreach(VehicleColor Color in System.Enum.GetValues(typeof(VehicleColor))){
				if(Color.ToString().ToLowerInvariant().Equals(color_reselection.ToLowerInvariant())){
					SelectedColor = Color;
					break;
				}
			}

			SelectedType = VehicleType.LAMBORGHINI;
			string type_reselection = ObscuredPrefs.GetString("VEHICLESELECTION", VehicleType.LAMBORGHINI.ToString());
			foreach(VehicleType Type in System.Enum.GetValues(typeof(VehicleType))){
				if(Type.ToString().ToLowerInvariant().Equals(type_reselection.ToLowerInvariant())){
					SelectedType = Type;
					break;
				}
			}

			// Clicks the saved vehicle's image button so its own handlers run. The saved type and
			// colour pair must exist among the entries, or the lookup throws.
			ReselectVehicleEntriesLookupTable[VehicleIDLookupList[SelectedType][SelectedColor]][2].GetComponent<Button>().onClick.Invoke();

			// Counts the swipe panel's active children. Zero is raised to one so the width is at
			// least one holder and SnappingScrollRect never divides by zero steps.
			int number_of_panels = 0;
			foreach(Transform child in ReselectVehicleSwipePanel){
				number_of_panels += child.gameObject.activeSelf ? 1 : 0;
			}

			if(number_of_panels.Equals(0)){
				number_of_panels = 1;
			}

			// Width is holder width times panel count, with height kept: a 600-wide holder and 3
			// active panels give 1800.
			ReselectVehicleSwipePanel.sizeDelta = Vector2.right * ReselectVehicleSwipeHolder.rect.width * number_of_panels + Vector2.up * ReselectVehicleSwipePanel.sizeDelta.y;

			print("Step : " + AvailableVehicleTypes.IndexOf(SelectedType));
			// Setup invokes this callback at once with the starting step, so the matching button
			// and stat holder show before any drag.
			SnappingScrollRectReference.Setup(number_of_panels, AvailableVehicleTypes.IndexOf(SelectedType), (int step) => {
				// The three lists were filled together, so one step index picks a matching button,
				// stat holder and type.
				foreach (GameObject btn in AvailableButtons)
                {
                    btn.SetActive(false);
                }
                AvailableButtons[step].SetActive(true);

                foreach (GameObject holder in AvailableStatHolders)
                {
                    holder.SetActive(false);
                }
                AvailableStatHolders[step].SetActive(true);

				SelectedType = AvailableVehicleTypes[step];
				return;
			});
		}

		public void TriggerSuccessfulRevive(){
			print("Pre Do Full Restore : " + deaded);

			// Needs a VehicleController in the scene. The durability save runs before the
			// SuccessfulRevive listeners.
			FindObjectOfType<VehicleController>().SaveVehicleDurability(true);

			SuccessfulRevive.Invoke();
		}

		/// <summary>
		/// The int is cast without a range check. A value outside VehicleType reaches
		/// SaveSelection's default case, which stores CHOICE_ONE as the colour.
		/// </summary>
		public void SelectVehicleType(int selection_index){
			SelectedType = (VehicleType)selection_index;
		}

		/// <summary>
		/// An out-of-range colour is saved as its number. PrepSuccessfulRevive's name match never
		/// finds a number, so it reads back as CHOICE_ONE.
		/// </summary>
		public void SelectVehicleColor(int selection_index){
			SelectedColor = (VehicleColor)selection_index;
		}

		/// <summary>
		/// The three named types store the chosen colour and any other type stores CHOICE_ONE;
		/// ObscuredPrefs.Save then writes both keys.
		/// </summary>
		public void SaveSelection(){
			switch(SelectedType){
				case VehicleType.FERRARI:
					ObscuredPrefs.SetString("COLORSELECTION", SelectedColor.ToString());
					break;
				case VehicleType.LAMBORGHINI:
					ObscuredPrefs.SetString("COLORSELECTION", SelectedColor.ToString());
					break;
				case VehicleType.MCLAREN:
					ObscuredPrefs.SetString("COLORSELECTION", SelectedColor.ToString());
					break;
				default:
					ObscuredPrefs.SetString("COLORSELECTION", VehicleColor.CHOICE_ONE.ToString());
					break;
			}

			ObscuredPrefs.SetString("VEHICLESELECTION", SelectedType.ToString());
            ObscuredPrefs.Save();
        }
	}
}
