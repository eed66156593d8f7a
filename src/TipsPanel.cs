using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
public class TipsPanel : MonoBehaviour {
		private List<string> tips;
		public Text tipsText;
		public Button nextTip;
        public Button closePanel;
        private float tipTimer = 8.0f;
        /// <summary>
        /// Starts at 0, so the first Update replaces the tip shown in Start at once.
        /// </summary>
        private float subTipTimer;
		public bool panelOpen;
		private MapManager mainMapController;

        // Use this for initialization
        void Start () {
			tips = new List<string>();
            LoadTips("Tips");
			mainMapController = GUIManager.GUIMain.mainMapController;
            // Buttons and text are found by child name. A child named anything else is ignored,
            // and a missing one stays unassigned.
            RectTransform[] allGuiObjects = gameObject.GetComponentsInChildren<RectTransform>();
            foreach (RectTransform obj in allGuiObjects)
            {
                switch (obj.name)
                {
                    case "CloseButton":
                        closePanel = obj.GetComponent<Button>();
                        closePanel.onClick.AddListener(() => { ClosePanel(); });
                        break;
                    case "NextButton":
                        nextTip = obj.GetComponent<Button>();
                        nextTip.onClick.AddListener(() => { NextTip(); });
                        break;
					case "Text":
						// The buttons' labels are named "Text" too; the tip is the panel's own child.
						if (obj.parent != transform) break;
						tipsText = obj.GetComponent<Text>();
						tipsText.text = GenerateTip();
						break;
					default:
						break;
                }
            }
            panelOpen = true;
		}
		
		// Update is called once per frame
		void Update () {
            if (panelOpen)
            {
                // Divided by timeScale so tips rotate in real time when the game is slowed. Throws
                // or stalls if timeScale is 0.
                subTipTimer -= Time.deltaTime / Time.timeScale;
                if (subTipTimer <= 0)
                {
                    tipsText.text = GenerateTip();
                    subTipTimer = tipTimer;
                }
            }
		}

		public void OpenPanel(){
			panelOpen = true;
		}
		public void OnEnable(){
			panelOpen = true;
		}
        public void ClosePanel()
        {
			mainMapController.soundController.buttonClick.Play();
			panelOpen = false;
            // Disabling the object stops Update. OnEnable sets panelOpen again when the panel is
            // reopened.
            gameObject.SetActive(false);
        }

		public void NextTip(){
			mainMapController.soundController.buttonClick.Play();
            // Resets the timer so that a tip picked by hand stays up for the full 8 seconds.
            subTipTimer = tipTimer;
			tipsText.text = GenerateTip();
		}

        public string GenerateTip()
        {
			// Throws when no tips were loaded. The same tip may come up twice in a row.
			return tips[Random.Range (0, tips.Count)];
		}
		
	/// <summary>
	/// Loads a list of all available readable tips
	/// </summary>
	/// <returns>Returns true or false depending on loading was succesful or not</returns>
	/// <param name="fileName">Name of file where the readable tips are.</param>
	private bool LoadTips(string fileName)
	{
        string[] textByLine = null;
        // object to handle the list of text in csv file
        TextAsset binAsset = (TextAsset)Resources.Load("GUI/" + fileName, typeof(TextAsset));
        // Read info from file
        textByLine = binAsset.text.Split('\n');
        foreach (string line in textByLine)
        {
            // Empty lines and lines starting with '#' are skipped. Lines keep any trailing '\r'
            // from CRLF files.
            if (line.Length > 0 && line[0] != '#')
            {
                ReadTips(line);
            }
        }
        return true;
	}
	/// <summary>
	/// Reads a list of tips from a line 
	/// </summary>
	/// <param name="line">Line in the tips file containing a tip</param>
	private void ReadTips(string line)
	{
        tips.Add(line);
	}
	
}
