/*
 * Runs a level's screen flow, time limit, star grading and currency. Each state change shows only
 * the panels tagged with the new state. Pause, shop, map and win stop time by setting timeScale to
 * 0, and returning to Game sets it back to 1. Currency lives in scores and is written to
 * PlayerPrefs "scores" and to the UI on every change. Win grades elapsed time against the track's
 * maxTime, and Update calls Lose once that limit is reached. Level index and best stars persist
 * across scene reloads through PlayerPrefs "levelCurrent" and "levelStars<n>".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LANRIDOR;

namespace LANRIDOR{
	public class GameManager : MonoBehaviour {

		/// <summary>
		/// Instance finds the scene's GameManager on first access and caches it. Because Unity's
		/// bool conversion treats a destroyed object as false, the getter searches again after
		/// that.
		/// </summary>
		static GameManager instance;
		public static GameManager Instance
		{
			get
			{
				if( !instance )
				{
					instance = FindObjectOfType(typeof(GameManager)) as GameManager;
				}
				
				return instance;
			}
		}


		public enum GameState {Game, Pause, Shop, Win, Lose, Map, Tutorial};
		public GameState state;
		
		/// <summary>
		/// Groups objects that are active only while the game state equals this panel's state;
		/// several panels may share one state.
		/// </summary>
		[System.Serializable]
		public class Panel{
			[HideInInspector]
			public string name;
			public GameState state;
			public GameObject[] gameObjects;
			public Vector2 initialSize;
		}
		public Panel[] panels;
		
		/// <summary>
		/// Keeps each panel's Inspector label equal to its state name.
		/// </summary>
		void OnValidate ()
		{
			if (panels != null) {
				foreach (var i in panels) {
					i.name = i.state.ToString ();
				}
			}
		}

		#region Game parameters
		[Header ("Game Parameters")]
		public int ScoresOnCurrentLevel;
		public int scores;
		public int crystals;
		public int xp;
		#endregion
		

		#region GUI
		[Header ("GUI")]
		public GameObject[] starsEnabled, starsDisabled;
		public GameObject noMoneyPanel, loadingPanel;
		public Text infoText;
		Coroutine infoCoroutine;
		public Text textScores;
		#endregion
	
		#region Navigation
		[Header ("Main Camera")]
		public Camera cameraMain;
		public AudioListener cameraAudioListener;
		#endregion

		#region Sounds
		[Header ("Sounds")]
		public AudioSource soundEffects;
		public AudioSource music;
		#endregion

		public Transform mapMarksContainer;

		bool tutorial;

		#region Buttons methonds
		public void OpenGameURL (string sURL)
		{
			Application.OpenURL (sURL);
		}

		public void ResetProgress ()
		{
			MissionManager.Instance.Restart ();
			var makeChildAbility = Player.Instance.GetAbility<MakeChildAbility> ();
			if (makeChildAbility != null) {
				makeChildAbility.Restart ();
			}
		}

		public void ButtonRestart ()
		{
			// timeScale is reset before loading so a paused scale does not carry into the reloaded
			// scene.
			Time.timeScale = 1;
			Application.LoadLevel ("Game");
			LANRIDORFlurry.Instance.pSetEventStr ("Replay Level " + (MissionManager.Instance.currentLevel + 1));
		}
		public void ButtonNextLevel ()
		{
			Debug.Log ("<color=yellow><b>Уровень " + (PlayerPrefs.GetInt ("levelCurrent") + 1) + " загружен</b></color>");
			Time.timeScale = 1;
			// Advances the stored level index, which the reloaded Game scene reads.
			PlayerPrefs.SetInt ("levelCurrent", PlayerPrefs.GetInt ("levelCurrent") + 1);
			Application.LoadLevel ("Game");
		}

		public void SoundPlay (string s)
		{
			// Needs a scene object with exactly this name and an AudioSource.
			GameObject.Find (s).GetComponent<AudioSource> ().Play ();
		}

		public void ButtonMainMenu ()
		{
			Time.timeScale = 1;
			Application.LoadLevel ("Menu");
		}

		public void ButtonPause (bool pauseOn)
		{
			if (pauseOn) {
				Time.timeScale = 0;
				SetGameState (GameState.Pause);
				GBNHZshow.Instance.Show ("pause");
			} else {
				Time.timeScale = 1;
				SetGameState (GameState.Game);
			}
		}

		public void ButtonShop (bool shopOn)
		{
			if (shopOn) {
				Time.timeScale = 0;
				SetGameState (GameState.Shop);
			} else {
				Time.timeScale = 1;
				SetGameState (GameState.Game);
			}
		}
		
		public void ButtonMap (bool mapOn)
		{
			if (mapOn) {
				Time.timeScale = 0;
				SetGameState (GameState.Map);
			} else {
				Time.timeScale = 1;
				SetGameState (GameState.Game);
			}
		}
		#endregion

		public void Win ()
		{
			Time.timeScale = 0;
			GBNHZshow.Instance.Show ("win");
			LANRIDORFlurry.Instance.pSetEventStr ("Win Level " + (MissionManager.Instance.currentLevel + 1));
			
			int starsCount = 0;

			// With maxTime 60: a time of 25 is within 30, giving 3 stars and 300; 40 is within 45,
			// giving 2 and 150; 55 gives 1 and 100. A time over 60 returns before the state change
			// and the reward.
			var levelTime = Time.time - MissionManager.Instance.missionStartTime;
			if (levelTime <= Track.Instance.maxTime * 0.5f) {
				starsCount = 3;
				ScoresOnCurrentLevel = 300;
			} else if (levelTime <= Track.Instance.maxTime * 0.75f) {
				starsCount = 2;
				ScoresOnCurrentLevel = 150;
			} else if (levelTime <= Track.Instance.maxTime) {
				starsCount = 1;
				ScoresOnCurrentLevel = 100;
			} else {
				starsCount = 0;
				ScoresOnCurrentLevel = 0;
				return;
			}

			SetGameState (GameState.Win);

			AddMoney (ScoresOnCurrentLevel);

			// starsEnabled and starsDisabled need at least three entries each.
			for (int i = 0; i < starsCount; i++) {
				starsEnabled [i].SetActive (true);
				starsDisabled [i].SetActive (false);
			}
			for (int i = starsCount; i < 3; i++) {
				starsEnabled [i].SetActive (false);
				starsDisabled [i].SetActive (true); 
			}

			// Stores only the best star count per level, so a weaker replay does not lower it.
			if (PlayerPrefs.GetInt ("levelStars" + PlayerPrefs.GetInt ("levelCurrent").ToString ()) < starsCount) {
				PlayerPrefs.SetInt ("levelStars" + PlayerPrefs.GetInt ("levelCurrent").ToString (), starsCount);
			}

		}

		public void Lose ()
		{
			Time.timeScale = 0;
			SetGameState (GameState.Lose);
		}
		
		void Awake ()
		{
			// The tutorial flag is set only outside scene index 0, and is true when
			// "tutorialShown" is unset or 0.
			if (Application.loadedLevel != 0) {
				tutorial = PlayerPrefs.GetInt ("tutorialShown") == 0;
			}
			ScoresOnCurrentLevel = 0;
			scores = PlayerPrefs.GetInt ("scores");
			UIController.Instance.SetMoney (scores);
		}

		void Start ()
		{
			SetGameState (GameState.Game);

			// Passing true lets the search find an inactive ShopController; its Start is then
			// called directly.
			var shopController = GetComponentInChildren<ShopController> (true);
			shopController.Start ();

			if (Application.loadedLevel == 0) {
				// Disabling the component stops Update, so the time-limit check runs only in
				// scenes other than index 0.
				enabled = false;
			}
			Time.timeScale = 1;
		}

		void Update ()
		{
			// Once the limit is reached, this condition stays true, so Lose is called on every
			// later frame.
			if (Time.time - MissionManager.Instance.missionStartTime >= Track.Instance.maxTime) {
				Lose ();
			}
		}

		public void ExitTutorial ()
		{
			SetGameState (GameState.Game);
			Time.timeScale = 1;
		}

		public bool Buy (int price)
		{
			// A price equal to scores succeeds and leaves 0. On failure scores is unchanged and
			// noMoneyPanel is shown.
			if (scores >= price) {
				scores -= price;
				PlayerPrefs.SetInt ("scores", scores);
				UIController.Instance.SetMoney (scores);
				return true;
			}
			noMoneyPanel.SetActive (true);
			return false;
		}

		public void AddMoney (int add)
		{
			scores += add;
			PlayerPrefs.SetInt ("scores", scores);
			UIController.Instance.SetMoney (scores);
		}
		
		public void Reward (int reward)
		{
			scores += reward;
			PlayerPrefs.SetInt ("scores", scores);
			UIController.Instance.SetMoney (scores);
		}

		public void SetGameState (GameState _state)
		{
			state = _state;
			// Null entries are skipped. An object listed in two panels ends up with the result
			// from the later panel.
			foreach (var panel in panels) {
				foreach (var go in panel.gameObjects) {
					if (go != null) {
						go.SetActive (panel.state == state);
					}
				}
			}
		}

		public void HideAll (float duration)
		{
			StartCoroutine (HideAllCoroutine (duration));
		}
		IEnumerator HideAllCoroutine (float duration)
		{
			// Real time is used so the wait still advances while timeScale is 0.
			float t = Time.realtimeSinceStartup + duration;
			while (t > Time.realtimeSinceStartup) {
				yield return 0;
			}
		}

		public void PaidResurrect ()
		{
		}

		public void Resurrect ()
		{
			SetGameState (GameManager.GameState.Game);
			Time.timeScale = 1;
			var health = Player.Instance.GetAbility<Health> ();
			health.Resurrect ();
		}

		public void ShowInfo (string info)
		{
			// Stopping the running message first means a new message restarts the full display and
			// fade.
			if (infoCoroutine != null) {
				StopCoroutine (infoCoroutine);
			}
			infoCoroutine = StartCoroutine (ShowInfoCoroutine (info));
		}

		IEnumerator ShowInfoCoroutine (string info)
		{
			infoText.text = info;
			var color = Color.white;
			infoText.color = color;
			// WaitForSeconds uses scaled time, so this hold does not advance while timeScale is 0.
			yield return new WaitForSeconds (3);
			{
				float t = Time.realtimeSinceStartup;
				while (t + 1 > Time.realtimeSinceStartup && color.a > 0) {
					// Alpha falls linearly from 1 to 0 over one real second; for example, 0.25 s
					// into the fade the alpha is 0.75.
					color.a = t + 1 - Time.realtimeSinceStartup;
					infoText.color = color;
					yield return 0;
				}
			}
		}
	}
}
