/*
 * Replaces the usual death with a cinematic ending when deathCinematic is set: the AI is stopped
 * and stunned, music stops, and the camera zooms in while time slows along a curve. After a
 * further delay the cinematic plays, unless the player has died meanwhile. Without a cinematic the
 * base death runs, and a call after death does nothing.
 */
using UnityEngine;
using System.Collections;

public class NekodemusAI : StateBasedAI {
    public Cinematic deathCinematic;
    public AnimationCurve deathTimeScaleCurve;

    const float CINEMATIC_DELAY = 1.5f;
    
	public override void death() {
        if(IsDead) { return; }

        if(deathCinematic == null) {
            base.death();
        } else {
            StopAllCoroutines();
            StartCoroutine(playDeathCinematic(CINEMATIC_DELAY));
        }
	}

	IEnumerator deathblowEffect(float time) {
		float elapsed = 0;
		Time.timeScale = 0;
		CameraController.main.screenShake(2f, CINEMATIC_DELAY);
		actor.playSound("death");
		while(elapsed < time) {
			// Time.timeScale follows the curve over the elapsed fraction, clamped to 0–1; elapsed
			// uses unscaled time so it advances even at scale 0, and the scale returns to 1 at the
			// end.
			Time.timeScale = Mathf.Clamp01(deathTimeScaleCurve.Evaluate(elapsed / time));
			elapsed += Time.unscaledDeltaTime;
			yield return null;
		}
		Time.timeScale = 1;
	}

	IEnumerator playDeathCinematic(float time) {
        brain.clear();
        isDead = true;
        controlEnabled = false;
        stunTimer.startTimer(Mathf.Infinity);
        // A level may have no music playing.
        if (MusicController.Playing != null) MusicController.Playing.stop();

        StartCoroutine (deathZoom(0.25f, 6f));
		yield return deathblowEffect (4f);

        yield return new WaitForSeconds(time);
		if (!Player.main.IsDead) {
			deathCinematic.Play ();
		}
    }
	IEnumerator deathZoom(float time, float OSize) {
		float elapsed = 0;
		float startingOSize = Camera.main.orthographicSize;
		Vector3 startingPos = Camera.main.transform.position;
		Vector3 endingPos = new Vector3 (this.transform.position.x, this.transform.position.y + 1, startingPos.z);
		CameraController.main.LockTarget = null;

		while (elapsed < time) {
			float tfactor = elapsed / time;
			Camera.main.orthographicSize = Mathf.Lerp (startingOSize, OSize, tfactor);
			Camera.main.transform.position = Vector3.Lerp (startingPos, endingPos, tfactor);
			elapsed += Time.unscaledDeltaTime;

			yield return null;
		}
	}
}
