using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelectLevel
{
    /// <summary>
    /// A level's progress. Level ids run on across the maps (level 4 may sit on map 2), so a level
    /// is known by its id alone.
    /// </summary>
    [Serializable]
    public class Level
    {
        public int idLevel;
        public bool Enable;
        public int Stars;
        public int Score;
        // The selected level; only one at a time.
        [NonSerialized]
        public bool IsOpen;
        // Set by the level's button: selects (true) or deselects (false) it.
        [NonSerialized]
        public Action<bool> SetOpen;
    }

    [Serializable]
    public class Root
    {
        public List<Level> levels = new List<Level>();

        /// <summary>
        /// A level seen for the first time starts locked, except level 1.
        /// </summary>
        public Level GetLevel(int idLevel)
        {
            Level level = levels.Find(x => x.idLevel == idLevel);
            if (level == null)
            {
                level = new Level();
                level.idLevel = idLevel;
                level.Enable = idLevel == 1;
                levels.Add(level);
            }
            return level;
        }

        public void SelectLevel(int idMap, int idLevel, Action<string> callback)
        {
            callback("High Score: " + GetLevel(idLevel).Score);
        }
    }

    /// <summary>
    /// Level progress (saved in PlayerPrefs) and the level screen's selected level.
    /// </summary>
    public class SelectLevelData : MonoBehaviour
    {
        const string KEY = "SelectLevel";

        public static SelectLevelData Instance;
        public Level level;
        public Root root;

        ButtonLevel _button;

        void Awake()
        {
            Instance = this;
            string json = PlayerPrefs.GetString(KEY, string.Empty);
            root = json == string.Empty ? new Root() : JsonUtility.FromJson<Root>(json);
        }

        public Level GetLevel(int idMap, int idLevel)
        {
            return root.GetLevel(idLevel);
        }

        /// <summary>
        /// The newly selected button deselects the one selected before it.
        /// </summary>
        public void SetSelectButton(ButtonLevel button)
        {
            if (_button && _button != button)
            {
                _button.SetUnSelect();
            }
            _button = button;
        }

        /// <summary>
        /// Scrolls the level list so the button stands at the middle of the screen (y 0).
        /// </summary>
        public void MoveToSelect(ButtonLevel button)
        {
            RectTransform content = SelectLevelManager.Instance._content;
            content.position -= new Vector3(0, button.transform.position.y, 0);
        }

        public void SelectButtonLevel(Level select)
        {
            level = select;
            select.SetOpen(true);
        }

        /// <summary>
        /// Keeps the best score and stars of the level just played and banks its coins.
        /// </summary>
        public void SetData(int score, int stars, int coin)
        {
            Level played = root.GetLevel(GameManager.rootData.Challenge.current_level);
            played.Score = Mathf.Max(played.Score, score);
            played.Stars = Mathf.Max(played.Stars, stars);
            GameManager.AddCoin(coin);
            Save();
        }

        public void OpenNextLevel()
        {
            root.GetLevel(GameManager.rootData.Challenge.current_level + 1).Enable = true;
            Save();
        }

        void Save()
        {
            PlayerPrefs.SetString(KEY, JsonUtility.ToJson(root));
        }
    }
}
