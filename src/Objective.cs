/// <summary>
/// Shows one objective's description and progress on UI text, drives an optional Animator and
/// sounds for new, updated and completed states, and saves or restores itself as a
/// PackagedObjective. setObjective and load clear completion and then refresh through
/// updateProgressText, which marks the objective complete once progress reaches the maximum. The
/// returned Coroutine lets callers yield until the triggered animation has played.
/// </summary>
public class Objective : UnityEngine.MonoBehaviour, SaveableComponent
{
  private const string ANIM_NEW_TRIGGER = "New";
  private const string ANIM_UPDATE_TRIGGER = "Update";
  private const string ANIM_COMPLETE_BOOL = "Complete";
  public string key;
  public UnityEngine.UI.Text descriptionText;
  public UnityEngine.UI.Text progressText;
  public int maxProgress;
  public int currentProgress;
  public UnityEngine.AudioSource completeSound;
  public UnityEngine.AudioSource setSound;
  private bool complete;
  private UnityEngine.Animator animator;

  /// <summary>
  /// True only while progress has reached the maximum but completion is not yet recorded. For
  /// example, 3/3 with complete false gives true. The setter writes the same flag as Complete.
  /// </summary>
  public bool FirstComplete
  {
    get
    {
      return this.currentProgress >= this.maxProgress && !this.complete;
    }
    set
    {
      this.complete = value;
    }
  }

  public bool Complete
  {
    get
    {
      return this.complete;
    }
    set
    {
      this.complete = value;
    }
  }

  public PackagedComponent save()
  {
    return new PackagedObjective(this, this);
  }

  /// <summary>
  /// Returns false and changes nothing for other package types. Unlike setObjective, it doesn't
  /// activate the object, fire the New trigger or play the set sound.
  /// </summary>
  public bool load(PackagedComponent p)
  {
    if (!(p is PackagedObjective))
      return false;
    PackagedObjective packagedObjective = (PackagedObjective) p;
    this.key = packagedObjective.key;
    this.descriptionText.text = packagedObjective.description;
    this.maxProgress = packagedObjective.maxProgress;
    this.currentProgress = packagedObjective.currentProgress;
    // Completion is cleared as in setObjective, so the refresh below shows the saved progress.
    this.complete = false;
    this.makeAnimatorBoolCall(ANIM_COMPLETE_BOOL, false);
    this.updateProgressText(false);
    return true;
  }

  private void Awake()
  {
    this.animator = this.GetComponent<UnityEngine.Animator>();
  }

  public void makeAnimatorTriggerCall(string trigger)
  {
    if (this.animator == null)
      return;
    this.animator.SetTrigger(trigger);
  }

  public void makeAnimatorBoolCall(string boolean, bool value)
  {
    if (this.animator == null)
      return;
    this.animator.SetBool(boolean, value);
  }

  /// <summary>
  /// With maxProgress 0, the refresh below already counts as complete, so "(Complete)" shows
  /// silently before the New trigger fires.
  /// </summary>
  public UnityEngine.Coroutine setObjective(string description, int maxProgress, bool showEffect = true)
  {
    this.complete = false;
    this.makeAnimatorBoolCall(ANIM_COMPLETE_BOOL, false);
    this.descriptionText.text = description;
    this.maxProgress = maxProgress;
    this.currentProgress = 0;
    this.updateProgressText(false);
    this.gameObject.SetActive(true);
    this.makeAnimatorTriggerCall(ANIM_NEW_TRIGGER);
    if (showEffect)
    {
      if (this.setSound != null)
        this.setSound.Play();
      if (this.gameObject.activeInHierarchy)
      {
        // This also cancels any wait the refresh above started, so the returned coroutine is the
        // only one running.
        this.StopAllCoroutines();
        return this.StartCoroutine(this.waitForAnimator(0));
      }
    }
    return null;
  }

  /// <summary>
  /// Returns null when there is nothing to await: the objective is already complete, the object is
  /// inactive, or the animator is missing or disabled.
  /// </summary>
  public UnityEngine.Coroutine updateProgressText(bool playAudio = true)
  {
    if (this.Complete)
      return null;
    // StartCoroutine needs the object active in the hierarchy.
    bool canWaitForAnimator = this.gameObject.activeInHierarchy && this.animator != null && this.animator.enabled;
    if (this.FirstComplete)
    {
      this.complete = true;
      this.progressText.text = "(Complete)";
      if (playAudio && this.completeSound != null)
        this.completeSound.Play();
      if (canWaitForAnimator)
      {
        this.animator.SetBool(ANIM_COMPLETE_BOOL, true);
        return this.StartCoroutine(this.waitForAnimator(0));
      }
    }
    else
    {
      this.progressText.text = "(" + this.currentProgress.ToString() + "/" + this.maxProgress.ToString() + ")";
      if (canWaitForAnimator)
      {
        this.animator.SetTrigger(ANIM_UPDATE_TRIGGER);
        return this.StartCoroutine(this.waitForAnimator(0));
      }
    }
    return null;
  }

  /// <summary>
  /// Yields until the end of the frame so the trigger or bool just set is applied, then waits in
  /// unscaled real time for the length of the state the animator is moving into.
  /// </summary>
  private System.Collections.IEnumerator waitForAnimator(int layerIndex)
  {
    if (this.animator == null)
    {
      yield break;
    }
    else
    {
      yield return new UnityEngine.WaitForEndOfFrame();
      yield return new UnityEngine.WaitForSecondsRealtime(this.animator.GetNextAnimatorStateInfo(layerIndex).length);
    }
  }
}
