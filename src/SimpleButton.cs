/*
 * A UI button built on View that scales itself in response to pointer input and raises
 * OnButtonRelease on a click. Handlers only set TargetLocalScale, and every Update eases the real
 * scale toward it. Pressing grows the target and calls OnClick, while releasing or leaving resets
 * it. A click snaps the scale smaller, then OnRelease toggles the listed objects and fires the
 * event. Subclasses gate all input through IsActive.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SimpleButton : View, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
	public delegate void SimpleButtonHandler();
	/// <summary>
	/// The empty default delegate lets OnRelease raise the event without a null check when nothing
	/// is subscribed.
	/// </summary>
	public event SimpleButtonHandler OnButtonRelease = delegate { };

    public GameObject[] deactivateOnRelease;
    public GameObject[] activateOnRelease;
    public bool isUsingDefaultAnim = true;

	protected Vector3 TargetLocalScale { get; set; }

    Vector3 originalLocalScale = Vector3.one;

	float buttonGrowScale = 1.1f;
	float buttonShrinkScale = 0.7f;
	bool isPointerDown;

    protected override void Awake()
    {
        base.Awake();
        originalLocalScale = rectTransform.localScale;
		TargetLocalScale = GetOriginalScale();
    }

	protected override void Update()
	{
		base.Update();
		// Each frame closes 30 × Util.DeltaTimeCapped of the remaining gap; with a 0.02 step that
		// is 60%, and Lerp clamps any step of 1/30 or more to an instant snap.
		Vector3 newScale = Vector3.Lerp(rectTransform.localScale, TargetLocalScale, 30f * Util.DeltaTimeCapped);
		rectTransform.localScale = newScale;
	}

    private void OnEnable()
    {
		if (isUsingDefaultAnim) {
			rectTransform.localScale = GetOriginalScale();
		}
    }

    public virtual void ButtonUpdate()
    {
    }

    protected virtual Vector3 GetOriginalScale()
    {
        return originalLocalScale;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
		Log.UI($"{name} OnPointerClick", LogType.Normal);
        if (IsActive())
        {
            if (isUsingDefaultAnim)
            {
                // Snaps to 70% of the rest scale at once, and Update then eases it back toward the
                // target, which gives a bounce.
                rectTransform.localScale = originalLocalScale * buttonShrinkScale;
            }
            OnRelease();
        }
    }

    public virtual void OnClick()
    {
        
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Log.UI($"{gameObject.name} OnPointerUp", LogType.Normal);
		if (IsActive())
		{
		    isPointerDown = false;
		    OnButtonHold(false);
		}
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Log.UI($"{gameObject.name} OnPointerDown", LogType.Normal);
		if (IsActive())
		{
            isPointerDown = true;
            OnButtonHold(true);
			OnClick();
		}
    }

    public virtual void OnButtonHold(bool isInside)
    {
		if (IsActive())
		{
			// Uses the scale recorded in Awake, not GetOriginalScale, so 1.1 while held inside and
			// 1.0 otherwise.
			TargetLocalScale = originalLocalScale * (isInside ? buttonGrowScale : 1f);
		}
    }

    void OnMouseUpAsAButton()
    {
        Log.UI($"{gameObject.name} OnMouseUpAsAButton", LogType.Normal);
		if (IsActive())
		{
		    OnRelease();
		}
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Log.UI($"{gameObject.name} OnPointerEnter", LogType.Normal);
        // Regrows only on re-entry during a press, because OnPointerUp clears isPointerDown.
        if (IsActive() && isPointerDown)
        {
            OnButtonHold(true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Log.UI($"{gameObject.name} OnPointerExit", LogType.Normal);
		if (IsActive())
		{
		    OnButtonHold(false);
		}
    }

    public virtual void OnRelease()
    {
        // Deactivation runs first, so an object listed in both arrays ends up active.
        foreach (var obj in deactivateOnRelease)
        {
            obj.SetActive(false);
        }
        foreach (var obj in activateOnRelease)
        {
            obj.SetActive(true);
        }
        OnButtonRelease();
    }

    public void ActivateButton()
    {
        this.enabled = true;
    }

    public void DeactivateButton()
    {
        this.enabled = false;
    }

	protected virtual bool IsActive()
	{
		// Overrides that return false stop every handler from changing scale or releasing.
		return true;
	}
}
