/*
 * Runs a nine-question multiple-choice quiz. Questions are read from JSON into GrilaQuestion
 * records whose first answer is always the correct one. For each question one Randomizer chooses
 * the question and a second one shuffles the three answers onto the buttons, recording which
 * button got answer 0. An answer click scores once, shows marks and a pulsing next arrow; the
 * arrow moves to the next question. After toAsk questions a result screen shows the score band,
 * and restart clears the counters for a new round.
 */
using UnityEngine;

using System;
using UnityEngine.UI;
using EduUtils.GameUtil;
using SelbeRio.Common;
using EduUtils.Events;
using SelbeRio.Visual;
using DG.Tweening;
using EduUtils.Sound;
using SelbeRio.Interface.Navigation;

[System.Serializable]
public class GrilaQuestion{
	public string text;
	public string raspuns1;
	public string raspuns2;
	public string raspuns3;

	/// <summary>
	/// TestGrila treats index 0 as the right answer; any index outside 0 to 2 throws.
	/// </summary>
	public string getAnswerAtIndex(int index){
		switch (index) {
		case 0:
			return raspuns1;
		case 1:
			return raspuns2;
		case 2:
			return raspuns3;
		}
		throw new Exception ("Invalid question index");
	}
}


public class TestGrila : MonoBehaviour {

	[Serializable]
	public class QuestionArray:ArrayWrapper<GrilaQuestion>{

	}

	public TextAsset questionsJSON;
	public QuestionArray questions;
	public Text questionText;
	public Text[] answers;
	public Button[] answerButton;

	public Randomizer questionRandom;

	public Image[] correctImages;
	public Image[] wrongImages;

	public GameObject nextArrow;
	public ObjectSequence correctAnswerDisplay;
	public ObjectSequence totalQuestionsDisplay;
	public ObjectSequence resultDisplay;
	public GameObject restartBtn;
	public GameObject okBtn;
	public GameObject finalFeedback;
	public GameObject backBtn;

	public AudioClip goodClip;
	public AudioClip badClip;
	SoundClip goodSound;
	SoundClip badSound;

	int goodAnswerIndex;
	int toAsk = 9;
	int qIndex;
	int asked;
	bool answerGood;
	int correctAnswersCount;

	bool canClick = false;

	// Use this for initialization
	void Start () {
		goodSound = SoundManager.getInstance ().addSound (goodClip, "SFX");
		badSound = SoundManager.getInstance ().addSound (badClip, "SFX");

		questions = JsonUtility.FromJson<QuestionArray> (questionsJSON.text);
		questionRandom = new Randomizer(questions.Items, false);

		//listener pentru butoaning
		for (int i = 0; i < answerButton.Length; i++) {
			// A for loop shares one i, so each listener needs its own copy or every button would
			// report the final value.
			int buttonIndex = i;
			answerButton [i].onClick.AddListener(() => {doAnswerClick(buttonIndex);});
		}

		nextArrow.gameObject.AddComponent<MouseEventSystem> ().MouseEvent += doNextClick;
		okBtn.AddComponent<MouseEventSystem> ().MouseEvent += closeClick;
		restartBtn.AddComponent<MouseEventSystem> ().MouseEvent += restartBtnClick;
		backBtn.AddComponent<MouseEventSystem> ().MouseEvent+= closeClick;

		PutQ ();	
	}

	void restartBtnClick(GameObject target, MouseEventType type){
		if (type == MouseEventType.MouseDown) {
			asked = 0;
			correctAnswersCount = 0;
			finalFeedback.SetActive (false);
			// When the question randomizer reports fewer remaining than toAsk, it is reset before
			// the new round starts.
			if (questionRandom.randomRule.getNumbersLeft () < toAsk) {
				questionRandom.randomRule.Reset ();
			}
			PutQ ();
		}
	}

	void closeClick(GameObject target, MouseEventType type){
		if (type == MouseEventType.MouseDown && !Navigator.getInstance ().isLoading) {
			Navigator.getInstance ().LoadLevel ("Interface");
		}
	}

	void doNextClick(GameObject target, MouseEventType type){
		// The arrow starts at scale zero, so a click before its grow tween begins is ignored;
		// DOKill stops the endless pulse.
		if (type == MouseEventType.MouseDown && target.transform.localScale.x > 0) {
			target.transform.DOKill ();
			PutQ ();
		}
	}

	void doAnswerClick(int buttonIndex){
		if (canClick) {
			// Matching by text means two answers with identical text would both count as correct.
			answerGood = answers [buttonIndex].text == questions.Items [qIndex].getAnswerAtIndex (0);
			renderFeedback (buttonIndex);

			// Clearing canClick allows only one answer per question until PutQ sets it again.
			canClick = false;
			if (answerGood) {
				goodSound.Play ();
			} else {
				badSound.Play ();
			}
		}
	}

	void renderFeedback(int answerIndex){
		if (answerGood) {
			correctImages [answerIndex].gameObject.SetActive (true);
			correctAnswersCount++;
		} else {
			wrongImages [answerIndex].gameObject.SetActive (true);
			// A wrong pick also marks the button that holds the correct answer.
			correctImages [goodAnswerIndex].gameObject.SetActive (true);
		}

		nextArrow.SetActive (true);
		nextArrow.transform.DOScale (Vector3.one, 0.2f).SetEase (Ease.Linear);
		// After a 0.2 s delay it pulses between 1 and 1.05 forever, until doNextClick kills the
		// tweens.
		nextArrow.transform.DOScale (new Vector3(1.05f, 1.05f, 1.05f), 0.4f).SetEase (Ease.Linear).SetLoops(-1, LoopType.Yoyo).SetDelay(0.2f);
	}

	void PutQ(){
		nextArrow.SetActive (false);
		nextArrow.transform.localScale = Vector3.zero;
		answerGood = false;

		//Suntem inca in joc
		if (asked < toAsk) {
			canClick = true;

			qIndex = questionRandom.getRandom (false);
			questionText.text = questions.Items [qIndex].text;

			//reset the feedback
			for (int i = 0; i < correctImages.Length; i++) {
				correctImages [i].gameObject.SetActive(false);
				wrongImages [i].gameObject.SetActive(false);
			}

			Randomizer randIndex = new Randomizer (0, 2, false);

			for (int i = 0; i < answers.Length; i++) {
				answers [i].text = questions.Items [qIndex].getAnswerAtIndex (randIndex.getRandom (false));
				// A last block of 0 means this button received answer 0, the correct one.
				if (randIndex.randomRule.getLastBlock () == 0) {
					Debug.Log ("Right answer is:" + i);
					goodAnswerIndex = i;
				}
			}
			asked += 1;
		} else {
			
			canClick = false;
			//am terminat :D)
			NumberRange[] ranges = new NumberRange[]{new NumberRange(0, 3), new NumberRange(4, 5), new NumberRange(6, 7), new NumberRange(8, 9)};
			int finalIndex = 0;
			for (int i = 0; i < ranges.Length; i++) {
				if (ranges [i].verify (correctAnswersCount, NumberRange.ComparisonMethod.EQ)) {
					finalIndex = i;
				}
			}

			resultDisplay.setCurrentChildIndex (finalIndex);
			// The score is used as a child index, so the sequence needs a child for each possible
			// count from 0 to toAsk.
			correctAnswerDisplay.setCurrentChildIndex (correctAnswersCount);
			totalQuestionsDisplay.setCurrentChildIndex (toAsk);

			finalFeedback.SetActive (true);
		}
	}
}
