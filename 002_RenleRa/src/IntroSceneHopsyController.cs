/*
 * Plays a timed intro sequence. After fixed waits it starts the typing audio, plays the sweat
 * particles twice and triggers the diagram popup, then shows a localized dialog. When that dialog
 * finishes, a second coroutine pops up the ship and shows another dialog. Its completion starts a
 * third coroutine that waits a second and calls the completion handler. Control passes between
 * coroutines through the dialog callbacks, so the handler runs only after both dialogs finish.
 */
using UnityEngine;
using System.Collections;

public class IntroSceneHopsyController : MonoBehaviour
{
	public AudioSource audioTyping;
	public AudioSource audioGridLines;
	public AudioSource audioDiagram1;
	public AudioSource audioDiagram2;
	public AudioSource audioData1;
	public AudioSource audioData2;
	public AudioSource audioData3;

	public ParticleSystem[] sweatParticles;

	public void StartSequence(System.Action completionHandler)
	{
		StartCoroutine(hopsyDialogSequence(completionHandler));
	}

	IEnumerator hopsyDialogSequence(System.Action completionHandler)
	{
		// Measured from the start: typing at 2.5 s, sweats at 4.0 s and 6.2 s, the diagram trigger
		// at 7.2 s, and the first dialog at 11.2 s.
		yield return new WaitForSeconds(2.5f);
		audioTyping.Play();

		yield return new WaitForSeconds(1.5f);
		doctorSweats();

		yield return new WaitForSeconds(2.2f);
		doctorSweats();

		yield return new WaitForSeconds(1);
		GetComponent<Animator>().SetTrigger("PopupDiagram");

		yield return new WaitForSeconds(4);

		DialogBox.SharedSceneInstance.StartTextSequence(
			Localizer.SharedInstance.GetStringValue("Dialog.IntroCutscene.SystemsFailing"), true,  () => {
			StartCoroutine(firstDialogFinished(completionHandler));
		});
	}

	IEnumerator firstDialogFinished(System.Action completionHandler)
	{
		yield return new WaitForSeconds(0.5f);
		GetComponent<Animator>().SetTrigger("PopupShip");

		yield return new WaitForSeconds(4.5f);

		DialogBox.SharedSceneInstance.StartTextSequence(
			Localizer.SharedInstance.GetStringValue("Dialog.IntroCutscene.TheyreCutOff"), true, () => {
			StartCoroutine(secondDialogFinished(completionHandler));
		});
	}

	IEnumerator secondDialogFinished(System.Action completionHandler)
	{
		yield return new WaitForSeconds(1);

		// A null handler is allowed and is simply skipped.
		if (completionHandler != null)
			completionHandler();
	}

	void doctorSweats()
	{
		foreach (ParticleSystem ps in sweatParticles)
			ps.Play();
	}

	void MecanimEventPlayAudioGridLines()
	{
		audioGridLines.Play();
	}

	void MecanimEventPlayAudioDiagram1()
	{
		// The first diagram cuts off the grid-line and typing sounds before playing its own.
		audioGridLines.Stop();
		audioTyping.Stop();
		audioDiagram1.Play();
	}

	void MecanimEventPlayAudioDiagram2()
	{
		// The pitch is randomized before Play so the new pitch applies; this needs a
		// PitchRandomizer on the source's object.
		audioDiagram2.GetComponent<PitchRandomizer>().RandomizePitch();
		audioDiagram2.Play();
	}

	void MecanimEventPlayAudioData1()
	{
		audioData1.Play();
	}

	void MecanimEventPlayAudioData2()
	{
		audioData2.Play();
	}

	void MecanimEventPlayAudioData3()
	{
		audioData3.Play();
	}
}
