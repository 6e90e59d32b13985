/*
 * Runs the same map-to-battle flow by interpolating positions by hand from values saved in Start.
 * ShowBattleScene, Battle and CloseBattleScene chain through tween completions, and currentNum
 * carries the chosen index between them. isMoving blocks further clicks until the final fade ends.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Util;

public class Evlevio_Controller_T5 : MonoBehaviour {

    public Button button1;
    public Button button2;
    public Button button3;

	public Image worldCharacter;
	[Space(10)]
	public CanvasGroup battlePanel;
	public Image battleCharacter;
	public Image enemy1;
	public Image enemy2;
	public Image enemy3;

	Vector3 defaultPositionWorld;
	Vector3 defaultPositionBattle;
	Vector3 battleStopPosition;
	Vector3 defaultEnemyPosition;

	Button[] button;
	Image[] enemy;

	bool isMoving;
	int currentNum;

	// Use this for initialization
	void Start () {
		defaultPositionWorld = worldCharacter.transform.localPosition;
		defaultPositionBattle = battleCharacter.transform.localPosition;
		// The battle character slides to x = 160 while keeping its own y and z.
		battleStopPosition = new Vector3(160, defaultPositionBattle.y, defaultPositionBattle.z);

		battlePanel.gameObject.SetActive (false);
		// Packing the fields into arrays lets one index select a matching button and enemy.
		button = new Button[3];
		button [0] = button1;
		button [1] = button2;
		button [2] = button3;
		enemy = new Image[3];
		enemy [0] = enemy1;
		enemy [1] = enemy2;
		enemy [2] = enemy3;

		button1.onClick.AddListener (delegate {
			ButtonClick(0);
		});
		button2.onClick.AddListener (delegate {
			ButtonClick(1);
		});
		button3.onClick.AddListener (delegate {
			ButtonClick(2);
		});
	}

	public void ButtonClick(int buttonIndex){
		if (isMoving)
			return;
		isMoving = true;
		currentNum = buttonIndex;
		LeanTween.value(gameObject, 0, 1, 1.2f).setOnUpdate(x => {
			// This is a linear lerp: at x = 0.5 the character sits halfway between its start and
			// the chosen button.
			worldCharacter.transform.localPosition = defaultPositionWorld + (button[buttonIndex].transform.localPosition - defaultPositionWorld) * x;
		}).setOnComplete(ShowBattleScene);
	}

	public void ShowBattleScene(){
		battlePanel.gameObject.SetActive (true);
		battlePanel.alpha = 0;
		battleCharacter.transform.localPosition = defaultPositionBattle;

		// The enemy's position is read here, before Battle moves it. Only the chosen enemy stays
		// active.
		defaultEnemyPosition = enemy[currentNum].transform.localPosition;
		for (int i = 0; i < enemy.Length; i++) {
			enemy [i].gameObject.SetActive (i == currentNum);
		}

		LeanTween.value (gameObject, 0, 1, 1.0f).setOnUpdate (x => {
			battlePanel.alpha = x;
		}).setOnComplete (Battle);

	}

	public void Battle(){
		button [currentNum].gameObject.SetActive (false);
		LeanTween.value (gameObject, 0, 1, 1.5f).setOnUpdate (x => {
			battleCharacter.transform.localPosition = defaultPositionBattle + (battleStopPosition - defaultPositionBattle) * x;
		}).setOnComplete(
			()=>{
				// x runs from -1 to 1, so 70 - 70|x| goes 0 → 70 → 0 in 0.2 s: a quick lunge
				// forward and back.
				LeanTween.value(gameObject, -1, 1, 0.2f).setOnUpdate( x => {
					battleCharacter.transform.localPosition = battleStopPosition + new Vector3(70 - 70*Mathf.Abs(x), 0, 0);
				});
				LeanTween.value(gameObject, 0, 1, 1f).setOnUpdate(
					x =>{
						// The enemy is pushed 400 units right over one second, and then the scene
						// closes.
						enemy[currentNum].transform.localPosition = defaultEnemyPosition + new Vector3(400*x, 0, 0);
					}
				).setOnComplete(CloseBattleScene);
			});

	}

	public void CloseBattleScene(){
		// The world character snaps back to its start at once while the panel fades out.
		worldCharacter.transform.localPosition = defaultPositionWorld;
		LeanTween.value (gameObject, 0, 1, 1.0f).setOnUpdate (x => {
			battlePanel.alpha = 1 - x;
		}).setOnComplete (()=>{
			battlePanel.gameObject.SetActive(false);
			// The lock is cleared only here, so a new click is accepted only after the whole
			// sequence ends.
			isMoving = false;
		});

	}

}
