/*
 * Turns localized text keys into character dialogue and shows it to the player as tutorial
 * notifications, text-message notifications or phone-call popups, with optional voice clips played
 * through MasterAudio. ShowBlock gathers numbered localization keys into a Conversation made of
 * runs of phone-call and text-message lines. The singleton instance then runs ShowMessages as a
 * coroutine, which plays each run in order and finally invokes the conversation's callback. Phone
 * calls go through three steps that share the currentSequence field: an incoming-call popup, an
 * accept handler that opens the call popup and starts the line-by-line coroutine, and a terminate
 * handler that stops it and clears currentSequence, which lets ShowMessages continue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DarkTonic.MasterAudio;

public static class MissionTypeWrapper
{
	public static int LastValue = 3;
}

public class ColoredText
{
	public bool textWasColored;
	public string finalText;

	/// <summary>
	/// Replaces each square-bracket pair with the yellow colour start and end markup, so "[A] and
	/// [B]" becomes two highlighted spans. textWasColored records whether any replacement happened,
	/// and callers use it to switch on inline styling for the label.
	/// </summary>
	public ColoredText(string originalText)
	{
		textWasColored = false;
		finalText = originalText;
		// Each pass replaces the first remaining "[" and then the first remaining "]", so pairs
		// are converted from left to right until no "[" is left.
		while (finalText.IndexOf("[") > -1)
		{
			finalText = Helpers.ReplaceFirstOccurrence(finalText, "[", MatchColors.yellowTextStart);
			finalText = Helpers.ReplaceFirstOccurrence(finalText, "]", MatchColors.yellowTextEnd);
			textWasColored = true;
		}
	}
}

/// <summary>
/// Holds one ShowBlock request: the key it was built from, its runs of dialogue in display order,
/// and a callback that fires once through Complete.
/// </summary>
public class Conversation
{
	public string TriggerKey;
	public List<DialogueSequence> DialogueSequences;
	public System.Action Callback;
	public Conversation(string triggerKey, System.Action callbackOnComplete)
	{
		TriggerKey = triggerKey;
		Callback = callbackOnComplete;
		DialogueSequences = new List<DialogueSequence>();
	}

	/// <summary>
	/// A conversation built with a null callback completes without doing anything.
	/// </summary>
	internal void Complete()
	{
		if (Callback != null) {
			Callback();
		}
	}
}

/// <summary>
/// A run of consecutive lines that share one presentation type; ShowBlock starts a new run whenever
/// the type changes between numbered keys.
/// </summary>
public class DialogueSequence
{
	public List<DialogueSegment> Dialogue;
	public NarrativeType SequenceType;

	public DialogueSequence(NarrativeType seqType)
	{
		Dialogue = new List<DialogueSegment >();
		SequenceType = seqType;
	}
}

public class DialogueSegment
{
	public string PortraitSpriteName = string.Empty;
	public string Character;
	public string Line;
	public string LocalizedString;
	public string LocalizedKey;

	/// <summary>
	/// Looks up the key and, if the text has a bracketed part, splits it into speaker and line. For
	/// "[XX_NAME] Hello there", the bracketed text is itself looked up to get the speaker's name,
	/// and the trimmed rest after "]" becomes Line. The bracketed key with its first three
	/// characters dropped, lower-cased, plus "_portrait" gives "name_portrait". Text without "["
	/// becomes the whole Line, with an empty speaker.
	/// </summary>
	public DialogueSegment(string key)
	{
		LocalizedKey = key;
		LocalizedString = Localization.Get(key);

		var leftBrakIndex = LocalizedString.IndexOf('[');
		if (leftBrakIndex != -1)	//char found
		{
			var rightBrakIndex = LocalizedString.IndexOf(']');
			var characterLocalizationKey = LocalizedString.Substring(leftBrakIndex+1, rightBrakIndex - leftBrakIndex - 1);

			var localizedLine = LocalizedString.Substring(rightBrakIndex + 1).Trim();
			Character = Localization.Get(characterLocalizationKey);
			Line = localizedLine;

			// A bracketed key of three characters or fewer leaves nothing after the dropped
			// characters, so no portrait name is built.
			if (characterLocalizationKey.Length > 3)
			{
				PortraitSpriteName = characterLocalizationKey.Substring(3).ToLower() + "_portrait";
			}
			else
			{
				PortraitSpriteName = string.Empty;
			}
		}
		else
		{
			Character = string.Empty;
			Line = LocalizedString;
		}
	}

	/// <summary>
	/// Counts the pieces produced by splitting on single spaces: "Move out now" gives 3,
	/// consecutive spaces add empty pieces, and an empty Line still counts as 1.
	/// </summary>
	public int WordCount
	{
		get
		{
			string[] words = Line.Split(new char[] {' '});
			return  words.Length;
		}
	}
}

public class NarrativeManager : Singleton<NarrativeManager>
{
	private const string DEFAULT_CHARACTER_SPRITE = "ar_button";
	/// <summary>
	/// A phone-call line stays up for at least three seconds, or 0.3 seconds per word when that is
	/// longer; a 15-word line gets 4.5 seconds.
	/// </summary>
	private const float MINIMUM_DIALOGUE_DURATION = 3.0f;
	private const float MINIMUM_DURATION_PER_WORD = 0.3f;
	private const string TEXT_MESSAGE_PREFAB = "TextMessageNotification";

	/// <summary>
	/// One text-message object is created on first use and then reused by reactivating it; once it
	/// is destroyed, Unity's null check makes the next message create a new one.
	/// </summary>
	private TextMessageNotification textMessageObject;
	/// <summary>
	/// The phone-call run in progress. While it is non-null, ShowMessages skips further call runs
	/// and showPhoneCall keeps waiting.
	/// </summary>
	private DialogueSequence currentSequence;

	/// <summary>
	/// Kept so handlePhoneCallTerminated can stop the line coroutine it refers to.
	/// </summary>
	private IEnumerator phoneCallCoroutine;
	private PopupPhoneCall phoneCallPopup;

	/// <summary>
	/// Clearing the field ends showPhoneCall's wait, so ShowMessages moves on to the next run.
	/// </summary>
	public void CompleteCurrentSequence()
	{
		if (currentSequence != null)
		{
			currentSequence = null;
		}
	}

	/// <summary>
	/// Builds the prefix O{operation}_M{mission}_{trigger}; operation 2, mission 3 and trigger
	/// value X give "O2_M3_X". If that mission's match is already complete, it runs the callback
	/// straight away instead, unless firstTime is set or the constant forces replays.
	/// </summary>
	public static void ShowBlock(int operation, int mission, NarrativeTriggerType triggerType, NarrativeDismissType dismissType, System.Action callbackOnComplete = null, bool firstTime = false)
	{
		var blockSuffix = string.Format("O{0}_M{1}_{2}", operation, mission, triggerType);

		if (Constants.ALWAYS_SHOW_AFTER_MATCH_NARRATIVE)
		{
			firstTime = true;
		}
		if (Singleton<DefDataManager>.Instance.GetMissionDef(operation).missionData.GetMatchWithSubNumber(mission).isComplete && !firstTime)
		{
			//if we've already seen this block, don't show it again
			if (callbackOnComplete != null)
			{
				callbackOnComplete();
			}
			return;		
		}

		ShowBlock(blockSuffix, dismissType, callbackOnComplete);
	}

	/// <summary>
	/// Shows a single tutorial line from key TUTORIAL{n}_{trigger} in a newly instantiated
	/// notification, using the speaker's portrait or a gradient sprite as fallback.
	/// Trigger-dismissed tutorials pass -1 as the delay; the others use a length-based time.
	/// </summary>
	public static void ShowTutorialBlock(int tutorialNumber, NarrativeTriggerType triggerType, NarrativeDismissType dismissType, bool clickDismissable = false)
	{
		Session.Log("Tutorial started: " + tutorialNumber);
		
		var localizationKey = ("TUTORIAL" + tutorialNumber + "_" + triggerType);
	
		var templateObject = Resources.Load("TutorialNotification") as GameObject;
		var newObject = GameObject.Instantiate(templateObject) as GameObject;

		var message = new DialogueSegment(localizationKey);
		var notification = newObject.GetComponent<TutorialNotification>();
		notification.clickDismissable = clickDismissable;

		if (!message.PortraitSpriteName.Equals(string.Empty))
		{
			notification.icon.SetSprite(message.PortraitSpriteName);
		}
		else
		{
			notification.icon.SetSprite("white_gradient");
		}

		notification.characterLabel.text = message.Character;
		var coloredText = new ColoredText(message.Line);
		notification.descriptionLabel.inlineStyling = coloredText.textWasColored;
		notification.descriptionLabel.text = coloredText.finalText;
		notification.tutorialId = tutorialNumber;

		var maxCharacters = 200f;
		var minTime = 2;
		var maxTime = 12f;

		var tweenTime = 0.5f;

		// Length is divided by a float, so the ratio is not truncated. Lerp clamps the ratio,
		// scaling from 2 s for an empty line to 12 s at 200 characters or more; 100 characters
		// gives 7 s. Outside a running match the delay becomes half of float.MaxValue, which keeps
		// the notification up for practical purposes indefinitely.
		var delayTime = Mathf.Lerp(minTime, maxTime, message.Line.Length / maxCharacters);
		if (!Match.MatchRunning())
		{
			delayTime = float.MaxValue / 2f;
		}

		if (dismissType == NarrativeDismissType.Trigger)
		{
			Singleton<NotificationManager>.Instance.ShowNotification(notification, tweenTime, -1, true);
		}
		else
		{
			Singleton<NotificationManager>.Instance.ShowNotification(notification, tweenTime, delayTime, true);
		}
	}

	public static void ShowVideo(string videoClipFileName) {
	}

	static void handleVideoEnded() {
	}

	/// <summary>
	/// Scans numbered keys 1 to 24 under the prefix and groups consecutive hits of the same kind
	/// into runs; _L1, _L2, _CALL_L3, _L4 yields text, call, text. Gaps in the numbering are
	/// skipped rather than ending the scan. If no key exists, the callback runs at once; otherwise
	/// the instance coroutine plays the conversation.
	/// </summary>
	public static void ShowBlock(string localizationString, NarrativeDismissType dismissType, System.Action callbackOnComplete = null)
	{
		//Look up our text line
		var storyBlock = Localization.Get(localizationString);

		var newConv = new Conversation(localizationString, callbackOnComplete);
		var dialogueSequenceType = NarrativeType.TextMessage;
		DialogueSequence newSequence = null;

		for (int i = 1, n = 25; i < n; i++)
		{
			// Phone call
			var loc = localizationString + "_CALL_L" + i;
			// When both forms exist for the same number, only the call line is used, because
			// continue skips the text check.
			if (Localization.Exists(loc)) 
			{
				// A new run starts on the first hit or when the kind switches; newSequence being
				// null forces creation even though the type starts as TextMessage.
				if (newSequence == null || dialogueSequenceType != NarrativeType.PhoneCall)
				{
					dialogueSequenceType = NarrativeType.PhoneCall;
					newSequence = new DialogueSequence(NarrativeType.PhoneCall);
					newConv.DialogueSequences.Add(newSequence);
				}
				newSequence.Dialogue.Add(new DialogueSegment(loc));
				continue;
			}

			// Text message
			loc = localizationString + "_L" + i;
			if (Localization.Exists(loc)) 
			{
				if (newSequence == null || dialogueSequenceType != NarrativeType.TextMessage)
				{
					dialogueSequenceType = NarrativeType.TextMessage;
					newSequence = new DialogueSequence(NarrativeType.TextMessage);
					newConv.DialogueSequences.Add(newSequence);
				}
				newSequence.Dialogue.Add(new DialogueSegment(loc));
				continue;
			}
		}

		if (newConv.DialogueSequences.Count > 0)
		{
			Singleton<NarrativeManager>.Instance.StartCoroutine(Singleton<NarrativeManager>.Instance.ShowMessages(newConv));
		}
		else
		{
			newConv.Complete();
		}
	}

	/// <summary>
	/// Called when the incoming call is accepted. It opens the in-call popup with the first line's
	/// speaker and portrait, registers handlePhoneCallTerminated as its end callback, and starts
	/// phoneCall, keeping the enumerator so it can be stopped. Nothing happens if no call run is
	/// current.
	/// </summary>
	static void handlePhoneCallAccepted()
	{
		var characterName = string.Empty;
		if (Singleton<NarrativeManager>.Instance.currentSequence != null &&
		    Singleton<NarrativeManager>.Instance.currentSequence.Dialogue.Count > 0)
		{
			characterName = Singleton<NarrativeManager>.Instance.currentSequence.Dialogue[0].Character;
			var popupData = new PopupDataPhoneCall(characterName, handlePhoneCallTerminated);
			Singleton<NarrativeManager>.Instance.phoneCallPopup = Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupPhoneCall>(popupData, true, 0.9f);
			Singleton<NarrativeManager>.Instance.phoneCallPopup.characterImage.SetSprite(Singleton<NarrativeManager>.Instance.currentSequence.Dialogue[0].PortraitSpriteName);

			Singleton<NarrativeManager>.Instance.phoneCallCoroutine = Singleton<NarrativeManager>.Instance.phoneCall();
			Singleton<NarrativeManager>.Instance.StartCoroutine(Singleton<NarrativeManager>.Instance.phoneCallCoroutine);
		}
	}

	/// <summary>
	/// Speaks each line of currentSequence in order and holds it for the word-based time. When a
	/// MasterAudio group named {language}_{key} exists and plays, the hold is the clip length with
	/// a three-second floor; an existing group that returns no sound holds the minimum. After the
	/// last line it stops the call timer.
	/// </summary>
	IEnumerator phoneCall(bool playAudioIfExists = true)
	{
		int lineIndex = 0;

		while(lineIndex < currentSequence.Dialogue.Count)
		{
			DialogueSegment currentSegment = currentSequence.Dialogue[lineIndex++];
			phoneCallPopup.characterImage.SetSprite(currentSegment.PortraitSpriteName);
			phoneCallPopup.Speak(currentSegment);
			float delayTime = Mathf.Max(MINIMUM_DIALOGUE_DURATION, currentSegment.WordCount * MINIMUM_DURATION_PER_WORD);
			
			if (playAudioIfExists)
			{
				var clipKey = Localization.language + "_" + currentSegment.LocalizedKey;
				if (MasterAudio.SoundGroupExists(clipKey))
				{
					var playSoundResult = MasterAudio.PlaySound3DAtTransform(clipKey, AudioListenerMover.Instance.gameObject.transform);	
					if (playSoundResult != null) 
					{
						delayTime = Mathf.Max(MINIMUM_DIALOGUE_DURATION, playSoundResult.ActingVariation.VarAudio.clip.length);
					}
					else
					{
						delayTime = MINIMUM_DIALOGUE_DURATION;
					}
				}	
			}

			yield return new WaitForSeconds(delayTime);
		}

		phoneCallPopup.StopCallTimer();
	}

	/// <summary>
	/// Stopping the line coroutine and clearing currentSequence lets showPhoneCall finish, so
	/// ShowMessages continues with the next run.
	/// </summary>
	public static void handlePhoneCallTerminated()
	{
		Singleton<NarrativeManager>.Instance.TryStopCoroutine(Singleton<NarrativeManager>.Instance.phoneCallCoroutine);
		Singleton<NarrativeManager>.Instance.currentSequence = null;
	}

	/// <summary>
	/// Opens the incoming-call popup for the run's first speaker, then yields each frame until
	/// currentSequence is cleared. The caller must set currentSequence first, or the wait ends at
	/// once.
	/// </summary>
	static IEnumerator showPhoneCall(DialogueSequence dialogueSequence)
	{
		var characterName = dialogueSequence.Dialogue[0].Character;
		var popupData = new PopupDataPhoneCallIncoming(characterName, handlePhoneCallAccepted);
		var myPopup = Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupPhoneCallIncoming>(popupData, true, 0.9f);
		myPopup.characterImage.SetSprite(dialogueSequence.Dialogue[0].PortraitSpriteName);

		while(Singleton<NarrativeManager>.Instance.currentSequence != null) {
			yield return null;
		}

	}

	/// <summary>
	/// After a half-second delay, plays the runs in order. A call run is skipped entirely if
	/// another call is already current; otherwise it becomes current and the coroutine waits for
	/// the call to end. Text runs show each line and wait for it to close. Runs and lines are
	/// separated by 0.1 s gaps, and the callback fires after the last run.
	/// </summary>
	IEnumerator ShowMessages(Conversation convo)
	{
		yield return new WaitForSeconds(0.5f);

		for (int d = 0; d < convo.DialogueSequences.Count; ++d) {
			
			if (convo.DialogueSequences[d].SequenceType == NarrativeType.PhoneCall) {

				if (currentSequence != null) {
					//already playing a phone call
					continue;
				}
				
				currentSequence = convo.DialogueSequences[d];
				Singleton<InputManager>.Instance.SetInputActive(true);
				yield return StartCoroutine(showPhoneCall(convo.DialogueSequences[d]));

			} else {

				for (int i = 0; i < convo.DialogueSequences[d].Dialogue.Count; ++i) {
					yield return StartCoroutine(showTextMessage(convo.DialogueSequences[d].Dialogue[i]));
					yield return new WaitForSeconds(0.1f);
				}
				// A voiced line in showTextMessage may have ducked the music, so each text run
				// restores it after its last line.
				PlaylistController.Instances[0].FadeToVolume(Constants.MUSIC_NORMAL_VOLUME, Constants.MUSIC_DUCK_TRANSITION_TIME);
			}
			
			yield return new WaitForSeconds(0.1f);
		}
		
		convo.Complete();
	}

	/// <summary>
	/// Waits until no other notification is active, fills the shared object with speaker, coloured
	/// line and portrait, plays any voice clip, and shows the message. It then yields until the
	/// object is disabled or destroyed, so callers that yield on it wait for the message to close.
	/// </summary>
	public IEnumerator showTextMessage(DialogueSegment ds, float tweenTime = 0.5f, bool playAudioIfExists = true)
	{
		while (Singleton<NotificationManager>.Instance.HasActiveNotifications()) {
			yield return null;
		}

		if (textMessageObject == null)
		{
			var newGO = Instantiate(Resources.Load(TEXT_MESSAGE_PREFAB)) as GameObject;
			textMessageObject = newGO.GetComponent<TextMessageNotification>();
		}
		else
		{
			textMessageObject.gameObject.SetActive(true);
		}
		var coloredText = new ColoredText(ds.Line);

		textMessageObject.descriptionLabel.inlineStyling = coloredText.textWasColored;
		textMessageObject.characterLabel.text = ds.Character;
		textMessageObject.descriptionLabel.text = coloredText.finalText;

		// The portrait is applied only when its name is non-empty and the icon reports a non-zero
		// id for it; otherwise the icon keeps its current sprite.
		if (!ds.PortraitSpriteName.Equals(string.Empty) && textMessageObject.icon.GetSpriteIdByName(ds.PortraitSpriteName) != 0)
		{
			textMessageObject.icon.SetSprite(ds.PortraitSpriteName);
		}

		var maxCharacters = 200f;
		var minTime = 2f;
		var maxTime = 12f;

		// Uses the same length-based timing as tutorials. A voiced line replaces it with the clip
		// length, floored at three seconds, and ducks the music.
		var delayTime = Mathf.Lerp(minTime, maxTime, ds.Line.Length / maxCharacters);
		var audioFound = false;

		if (playAudioIfExists)
		{
			var clipKey = Localization.language + "_" + ds.LocalizedKey;
			if (MasterAudio.SoundGroupExists(clipKey))
			{
				var playSoundResult = MasterAudio.PlaySound3DAtTransform(clipKey, AudioListenerMover.Instance.gameObject.transform);	
				textMessageObject.playSoundResult = playSoundResult;
				if (playSoundResult != null) 
				{
					audioFound = true;
					delayTime = Mathf.Max(MINIMUM_DIALOGUE_DURATION, playSoundResult.ActingVariation.VarAudio.clip.length);
					PlaylistController.Instances[0].FadeToVolume(Constants.MUSIC_DUCKED_VOLUME, Constants.MUSIC_DUCK_TRANSITION_TIME);
				}
				else
				{
					delayTime = MINIMUM_DIALOGUE_DURATION;
				}
			}
		}

		// Play Sound Effect
		if (ds.Character.Contains("SYSTEM") || ds.Character.Contains("CENTER") ) {
			SoundEffect.Play("ui_alert_sound");
		}
		else {
			SoundEffect.Play("ui_text_message");
		}
		
		// Outside a running match the message normally stays up indefinitely. In the ARNarrative
		// state, a voiced line keeps its clip-based time, so it closes when the voice ends.
		if (GameStateMachine.Instance.currentStateType == GameStateType.ARNarrative && audioFound)
		{
		}
		else if (!Match.MatchRunning())
		{
			delayTime = float.MaxValue / 2f;
		}
		
		Singleton<NotificationManager>.Instance.ShowNotification(textMessageObject, tweenTime, delayTime, false);

		// The null check also ends the wait when HideAnyVisibleMessages destroys the object.
		while (textMessageObject != null && textMessageObject.isActiveAndEnabled) {
			yield return null;
		}
	}

	/// <summary>
	/// Shows one localized line as a standalone text message in its own coroutine, with no
	/// Conversation or callback.
	/// </summary>
	public static void ShowLine(string key)
	{
		var dialogue = new DialogueSegment(key);
		Singleton<NarrativeManager>.Instance.StartCoroutine(Singleton<NarrativeManager>.Instance.showTextMessage(dialogue));
	}

	/// <summary>
	/// Destroying the object, rather than hiding it, also releases any showTextMessage coroutine
	/// waiting on it.
	/// </summary>
	public static void HideAnyVisibleMessages()
	{
		if (Singleton<NarrativeManager>.Instance != null && Singleton<NarrativeManager>.Instance.textMessageObject != null)
		{
			UnityEngine.Object.Destroy(Singleton<NarrativeManager>.Instance.textMessageObject.gameObject);
		}
	}
}

public enum MissionType
{
	CommandCenter = 1, ECOS = 2
}
