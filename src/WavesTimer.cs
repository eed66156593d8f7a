/*
 * Drives a wave-countdown widget shown between enemy waves. Start finds the child parts by name,
 * wires hover events on the "Panel" child, registers this component with GUIManager.GUIMain, then
 * hides the object. TimerUpdate is public rather than a Unity message, so it runs only when
 * something calls it. Each call checks the map and enemy state, brings the widget in or out
 * through the Animator's "timerOn" flag, and refreshes the countdown text, the fill and, while
 * hovered, the tooltip.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WavesTimer : MonoBehaviour {

	//Variables
	float fillAmount;
	public Image fillTimer;
	public RectTransform timer;
	public Text timerText;

	MapManager mainMapController;
	EnemiesManager enemiesController;

	bool timerUp, tooltipInTimer;
	int totalTime;
	ToolTip ttp;



	// Use this for initialization
	void Start () {

		// GetComponentsInChildren includes this object's own RectTransform, so the switch also
		// sees the root, which matches no case.
		RectTransform[] timerChilds = gameObject.GetComponentsInChildren<RectTransform>();
		timer = gameObject.GetComponent<RectTransform>();

		foreach (RectTransform child in timerChilds)
		{
			switch(child.name)
			{
				case "TimerRed":
				fillTimer = child.GetComponent<Image>();
				break;
				case "TimerVal":
				timerText = child.GetComponent<Text>();
				break;
				case "Panel":
				EventTrigger evTrigSlot = child.gameObject.GetComponent<EventTrigger>();
				AddPointerEnterTrigger(evTrigSlot, delegate(BaseEventData d) {OnPointerEnter(d); }, EventTriggerType.PointerEnter);
				AddEventTrigger(evTrigSlot, OnPointerExit, EventTriggerType.PointerExit);
				break;
			}
		}



		GUIManager.GUIMain.wavesTimer = this;

		mainMapController = GUIManager.GUIMain.mainMapController;
		enemiesController = mainMapController.enemiesController;
		ttp = GUIManager.GUIMain.ttp;

		// The widget starts hidden and is reactivated by TimerUpdate when a gap between waves
		// begins.
		gameObject.SetActive(false);


		
	}



	public void TimerUpdate () {


		//Timer podnoszenie się i zatrzymywanie
		if (mainMapController.mapStarted && !mainMapController.enemiesController.spawning && !mainMapController.mapEnded) {
			// The first call of a gap reactivates the object and starts the animation; later calls
			// take the else branch.
			if (!timerUp) {
				gameObject.SetActive(true);
				timer.GetComponent<Animator> ().SetBool ("timerOn", true);
				timerUp = true;

				//Odliczanie
				totalTime = (int)enemiesController.timeBetweenWaves;
				timerText.text = totalTime.ToString ();
				fillTimer.fillAmount = enemiesController.timeBetweenWaves;

			} else {

				timerText.text = ((int)enemiesController.waveTimer).ToString ();
				// Remaining time as a fraction: waveTimer 6 with timeBetweenWaves 12 gives fill
				// 0.5 and text "6".
				fillTimer.fillAmount = enemiesController.waveTimer / enemiesController.timeBetweenWaves;

			}
		
		
		} else {
			// Only the animator flag is cleared here; the object itself stays active.
			if (timerUp) {
				timer.GetComponent<Animator> ().SetBool ("timerOn", false);
				timerUp = false;
			}
		}

		// tooltipInTimer is set on pointer enter and cleared on exit, so the text refreshes on
		// each call only while hovered.
		if (ttp.enabled && tooltipInTimer) {

			string ttText = "To next wave: " + ((int)enemiesController.waveTimer).ToString() + "s, skip to earn " + enemiesController.goldEarned.ToString() + " gold";
			ttp.text.text = ttText;

		}

	}

	private void AddEventTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType)
	{
		EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
		trigger.AddListener( eventData => action(eventData) );
		EventTrigger.Entry entry = new EventTrigger.Entry
		{
			callback = trigger,
			eventID = triggerType
		};
		
		evTrig.delegates.Add(entry);
	}

	/// <summary>
	/// The hover listener it adds calls the two-argument OnPointerEnter with the panel's
	/// GameObject.
	/// </summary>
	private void AddPointerEnterTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType)
	{
		EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
		AddEventTrigger (evTrig, delegate(BaseEventData d) {OnPointerEnter(d, evTrig.gameObject); }, EventTriggerType.PointerEnter);
		EventTrigger.Entry entry = new EventTrigger.Entry
		{
			callback = trigger,
			eventID = triggerType
		};
		
		evTrig.delegates.Add(entry);
	}

	/// <summary>
	/// Overload for handlers that take no event data, such as OnPointerExit.
	/// </summary>
	private void AddEventTrigger(EventTrigger evTrig, UnityEngine.Events.UnityAction action, EventTriggerType triggerType)
	{
		EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
		trigger.AddListener( eventData => action() );
		EventTrigger.Entry entry = new EventTrigger.Entry
		{
			callback = trigger,
			eventID = triggerType
		};
		
		evTrig.delegates.Add(entry);
	}

	void OnPointerEnter(BaseEventData dataObject)
	{
	}

	void OnPointerEnter(BaseEventData dataObject, GameObject hovered) {

		tooltipInTimer = true;
		ttp.SetTooltip ("To next wave: " + (int)enemiesController.waveTimer + " sec");
	}

	void OnPointerExit()
	{
		ttp.HideTooltip ();
		tooltipInTimer = false;
	}

}
