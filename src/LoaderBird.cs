/*
 * On each enable, plays the named bird animation. It adds an Animator on first use and runs it in
 * unscaled time, so it keeps moving while timeScale is 0.
 */
using UnityEngine;

public class LoaderBird : MonoBehaviour {

    public string birdAnim;
    Animator anim;

	void OnEnable () {
	    if(anim == null)
        {
            anim = gameObject.AddComponent<Animator>();
        }
	    anim.runtimeAnimatorController = BirdController.GetAnimator();
        anim.updateMode = AnimatorUpdateMode.UnscaledTime;
        anim.Play(birdAnim);
	}
	
}
