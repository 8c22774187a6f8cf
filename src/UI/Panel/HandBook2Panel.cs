/*
 * Two handbook panels built from config definitions. HandBookPanel makes one tab per actor
 * handbook value, plus an "animal" tab holding every animal config, and for the chosen tab shows
 * one HandBookLabel per handbookGroup. HandBook2Panel opens on a single config. Show(config)
 * groups the related configs into keyValuePairs and sets selectType, Refresh builds one type
 * toggle per group, and RefreshType lists the selected group in grid. Both panels rely on the i-th
 * child of typeGrid being the label made for the i-th dictionary key. Calls made by name after a
 * delay (Later, LaterNevigate) then select the config's group and scroll to it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using System;
using UnityEngine.UI;
using static UnityEngine.Random;
using Valvara.Manager;

namespace Valvara.UI
{
    public class HandBook2Panel : UIPanel
    {
        public TMP_Text titleLabel;
        ModelConfig config;
        /// <summary>
        /// Maps each group key to its configs and is rebuilt on every Show(config); its key order
        /// decides the order of the type labels.
        /// </summary>
        Dictionary<string, List<ModelConfig>> keyValuePairs;
        string selectType;
        public Sprite lockIcon;
		public Transform typeGrid;
		public Transform grid;
		public HandBook_PartUI handBook_PartUI;
        public ScrollViewNevigation scrollViewNevigation;
        /// <summary>
        /// The selected group's list as filled by RefreshType, read again by LaterNevigate once its
        /// delay has passed.
        /// </summary>
        List<ModelConfig> configs;

		protected override void Init()
		{
			base.Init();
			scrollViewNevigation.Init();
		}


        public void Show(ModelConfig config)
        {
            this.config = config;
            if (config is ActorConfig)
            {
                var configs = DefDatabase<ActorConfig>.AllDefs.Where(x => !string.IsNullOrEmpty(x.handbook)&&x.handbook.Equals(((ActorConfig)config).handbook)).Cast<ModelConfig>().ToList();
                // Actor groups are keyed by the id part before the first underscore, with empty
                // parts skipped, so ids "wolf_01" and "_wolf_02" both go under "wolf".
                // ToDictionary cannot meet a duplicate key because each group's key is taken from
                // its own first element.
                keyValuePairs = configs.GroupBy(x => x.id.Split("_".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[0])
                    .ToDictionary(x => x.First().id.Split("_".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[0], y => y.ToList());

                // Preselects the opened config's own group so that RefreshType lists it first.
                selectType = config.id.Split("_".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[0];
            }
            else
            {
                var configs = DefDatabase<AnimalConfig>.AllDefs.Cast<ModelConfig>().ToList();
				// Animal configs are not filtered by handbook: every animal config is grouped by
				// its type field.
				keyValuePairs = configs.GroupBy(x => (((AnimalConfig)x).type))
					.ToDictionary(x => ((AnimalConfig)x.First()).type, y => y.ToList());

				selectType = ((AnimalConfig)config).type;
			}

            Show();
		}

		protected override void Refresh()
		{
			for (int i = 0; i < typeGrid.childCount; i++)
			{
				typeGrid.GetChild(i).gameObject.SetActive(false);
			}
			List<string> types = keyValuePairs.Keys.ToList();
			List<List<ModelConfig>> configs = keyValuePairs.Values.ToList();
			for (int i = 0; i < types.Count; i++)
			{
				// Labels are created in key order, which RefreshNew and Later depend on when they
				// read typeGrid.GetChild(i).
				AnimalTypeLabel3 label = UIManager.Instance.GetLabel<AnimalTypeLabel3>(typeGrid);
				label.GetComponent<Toggle>().group = typeGrid.GetComponent<ToggleGroup>();
				if (configs[i][0] is AnimalConfig)
				{
                    // Animal groups are unlocked by the key "animal_" plus the type, and actor
                    // groups by the bare group name. The backwards loop shows the icon of the last
                    // entry that is not locked; if the key is held but every entry is locked, Show
                    // is never called for this label.
                    if(HandBookManager.CurrentInstance.HaveKey("animal_" + types[i]))
                    {
						for (int j = configs[i].Count-1; j >=0; j--)
						{
							if(HandBookManager.CurrentInstance.UnlockState(configs[i][j])!=HandBookState.Lock)
							{
								label.Show(types[i], SelectType, configs[i][j].Icon);
								break;
							}
						}
					}
                    else
					{
						label.Show(types[i], SelectType, lockIcon);
					}
				}
				else
				{
					if(HandBookManager.CurrentInstance.HaveKey(types[i]))
					{
						for (int j = configs[i].Count - 1; j >= 0; j--)
						{
							if(HandBookManager.CurrentInstance.UnlockState(configs[i][j])!=HandBookState.Lock)
							{
								label.Show(types[i], SelectType, configs[i][j].Icon);
								break;
							}
						}
					}
					else
                    {
						label.Show(types[i], SelectType, lockIcon);
					}
				}
			}
			// Marks each group label that has at least one entry in the New state.
			RefreshNew();

			RefreshType();
			handBook_PartUI.Refresh();
			// Invoke finds Later by its name, so renaming that method breaks this call without a
			// compile error; it runs 0.1 seconds later.
			Invoke("Later", 0.1f);
		}

        public void RefreshNew()
        {
			List<string> types = keyValuePairs.Keys.ToList();
			List<List<ModelConfig>> configs = keyValuePairs.Values.ToList();
			for (int i = 0; i < types.Count; i++)
			{
				AnimalTypeLabel3 label = typeGrid.GetChild(i).GetComponent<AnimalTypeLabel3>();
                label.ShowHave(false);
                foreach (var item in keyValuePairs[types[i]])
                {
                    if(HandBookManager.CurrentInstance.UnlockState(item)== HandBookState.New)
                    {
                        label.ShowHave(true);
						break;
					}
				}
			}
		}

        void Later()
        {

            List<string> types = keyValuePairs.Keys.ToList();
			List<List<ModelConfig>> configs = keyValuePairs.Values.ToList();
			for (int i = 0; i < types.Count; i++)
			{
				// Setting isOn, unlike SetIsOnWithoutNotify, fires the toggle's change event, and
				// the ToggleGroup switches off the other type toggles.
				if(configs[i].Contains(config))
                {
					typeGrid.GetChild(i).GetComponent<Toggle>().isOn = true;
				}
			}

		}

		void SelectType(string type)
        {
            selectType = type;
            RefreshType();
        }

        void RefreshType()
        {
			for (int i = 0; i < grid.childCount; i++)
			{
				grid.GetChild(i).gameObject.SetActive(false);
			}
			// A selectType missing from keyValuePairs throws here. configs[0] below cannot fail
			// because GroupBy never yields an empty group.
			configs = keyValuePairs[selectType];
			for (int i = 0; i < configs.Count; i++)
			{
                // Level-0 animals get no label, so positions in grid can fall behind indices in
                // configs.
                if((configs[i] is AnimalConfig animalConfig&&animalConfig.level==0))
                {
                    continue;
                }
				HandBook2Label label = UIManager.Instance.GetLabel<HandBook2Label>(grid);
				label.Show(configs[i]);
			}
            // Actor groups are titled with the localized handbookGroup of their first entry, and
            // animal groups with their first entry's Name.
            if(configs[0] is ActorConfig actorConfig)
            {
				titleLabel.text = StringList.Get(actorConfig.handbookGroup);
			}
            else
            {
				titleLabel.text = configs[0].Name;
			}
            // Resets the content to the origin before LaterNevigate scrolls to the opened config.
            grid.localPosition = Vector3.zero;
            Invoke("LaterNevigate", 0.1f);
        }

        void LaterNevigate()
        {
			for (int i = 0; i < configs.Count; i++)
			{
				if(config==configs[i])
                {
                    if (config is AnimalConfig)
                    {
						scrollViewNevigation.Nevigate(i - 1);
					}
                    else
                    {
						scrollViewNevigation.Nevigate(i);
					}
				}
			}
		}

	}

    public class HandBookPanel : UIPanel
    {
        Dictionary<string, List<ModelConfig>> keyValuePairs = new Dictionary<string, List<ModelConfig>>();
        string selectType;
		public Transform typeGrid;
		public Transform grid;
		public HandBook_PartUI handBook_PartUI;


		protected override void Init()
        {

            // Actors with a non-empty handbook are grouped by that value. The animal list is then
            // added under "animal", and Add throws if an actor handbook is already "animal".
            List<ModelConfig> configs = DefDatabase<ActorConfig>.AllDefs.Where(x => !string.IsNullOrEmpty(x.handbook)).Cast<ModelConfig>().ToList();
            keyValuePairs = configs.GroupBy(x => ((ActorConfig)x).handbook)
                .ToDictionary(x => ((ActorConfig)x.First()).handbook, y => y.ToList());

            keyValuePairs.Add("animal", DefDatabase<AnimalConfig> .AllDefs.Cast<ModelConfig>().ToList());

			// Type labels are made only once, here, in key order, because RefreshType matches
			// typeGrid children to keys by index. The first key becomes the starting tab, so an
			// empty dictionary throws at types[0].
			for (int i = 0; i < typeGrid.childCount; i++)
			{
				typeGrid.GetChild(i).gameObject.SetActive(false);
			}
			List<string> types = keyValuePairs.Keys.ToList();
            foreach (var type in types)
            {
                AnimalTypeLabel2 label = UIManager.Instance.GetLabel<AnimalTypeLabel2>(typeGrid);
				label.GetComponent<Toggle>().group = typeGrid.GetComponent<ToggleGroup>();
                label.Show(type, SelectType, null);
				label.ShowHave(false);
			}
            selectType = types[0];
        }

		protected override void Refresh()
		{
			RefreshType();
			// HandBook2Panel's part UI is refreshed as well while that panel is open, so both
			// badges follow the same unlock state.
			if (UIManager.Instance.GetPanel<HandBook2Panel>().IsShowing)
			{
				UIManager.Instance.GetPanel<HandBook2Panel>().handBook_PartUI.Refresh();
			}
			handBook_PartUI.Refresh();
		}

		void SelectType(string type)
        {
            selectType = type;
            RefreshType();
        }

        void RefreshType()
        {
			for (int i = 0; i < grid.childCount; i++)
			{
				grid.GetChild(i).gameObject.SetActive(false);
			}
			// Sorting unlocked entries first means groups that hold an unlocked entry are formed
			// first; GetType supplies each group key.
			var groupConfigs = keyValuePairs[selectType].OrderBy(x => HandBookManager.CurrentInstance.UnlockState(x)== HandBookState.Lock)
				.GroupBy(x => GetType(x))
				.ToDictionary(x => GetType(x.First()), y => y.ToList());
			foreach (var pair in groupConfigs)
			{
				HandBookLabel label = UIManager.Instance.GetLabel<HandBookLabel>(grid);
				// Sorting by "not locked" puts unlocked entries last, so LastOrDefault shows an
				// unlocked config when the group has one and otherwise its last locked one.
				var config= pair.Value.OrderBy(x => HandBookManager.CurrentInstance.UnlockState(x) != HandBookState.Lock).LastOrDefault();
				label.Show(config);
			}

			List<string> types = keyValuePairs.Keys.ToList();
			for (int i = 0; i < typeGrid.childCount; i++)
			{
				typeGrid.GetChild(i).GetComponent<AnimalTypeLabel2>().ShowHave(false);
				foreach (var item in keyValuePairs[types[i]])
				{
					if (HandBookManager.CurrentInstance.UnlockState(item) == HandBookState.New)
					{
						typeGrid.GetChild(i).GetComponent<AnimalTypeLabel2>().ShowHave(true);
						break;
					}
				}
			}
		}


        /// <summary>
        /// Configs that are neither actors nor animals all return the fixed string "Unkow" and so
        /// share one group.
        /// </summary>
        public string GetType(ModelConfig config)
        {
            if(config is ActorConfig)
            {
                return ((ActorConfig)config).handbookGroup;
            }
            else if(config is AnimalConfig)
            {
				return ((AnimalConfig)config).handbookGroup;
			}
            else
            {
                return "Unkow";
            }
        }
    }
}
