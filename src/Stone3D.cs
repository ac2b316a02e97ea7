/*
 * Controls one 3D stone's placement, meshes and animation hooks. Animate3D places the stone at
 * spawn height above its target and starts a drop activity through Events.
 * SetAnimatorTriggerActivity also runs through Events, and an animation event calls
 * FinishAnimationActivity to mark it done. SetMesh builds the base mesh. MeshMorph adds a power
 * mesh under the animation container and hides the base, except for Bomb and Shield.
 * OnAnimationEnd switches back to the base mesh for the other stone types.
 */
using UnityEngine;

public class Stone3D : MonoBehaviour
{
	[SerializeField] private MeshRenderer iconRenderer;
    [SerializeField] private Transform meshRoot;
    [SerializeField] private Transform animContainer;
    public GameObject BaseMesh { get; set; }
    public GameObject CurrentMesh { get; set; }

    private Animator animator;
    private Events events;
    /// <summary>
    /// The height the drop starts from; Animate3D replaces only the target's y with it.
    /// </summary>
    private const float spawnHeight = .4f;

    /// <summary>
    /// Hides Component.transform behind a reference cached in Awake.
    /// </summary>
    private new Transform transform;
    private bool isWhite;
    private StoneType stoneType;
    private AnimatorTriggerActivity animatorTriggerActivity;
    private StoneLibrary stoneLibrary;

    private void Awake()
	{
        transform = GetComponent<Transform>();
        animator = GetComponent<Animator>();
        // SetMesh and MeshMorph depend on this library, so Awake must run before either of them.
        stoneLibrary = StoneLibrary.GetInstance();
    }

	// Called via an event on the end keyframe of a drop animation
	public void FinishAnimationActivity()
    {
        if (animatorTriggerActivity != null)
        {
            // The reference is cleared after signalling, so repeated animation events do nothing.
            animatorTriggerActivity.IsAnimationFinished = true;
            animatorTriggerActivity = null;
        }
    }

    public void OnAnimationEnd()
    {
        // If not morphed already, or this is the Bomb/Shield stone which shouldn't morph back, ignore the morph back.
        if (CurrentMesh == null || stoneType == StoneType.Bomb || stoneType == StoneType.Shield)
        {
            return;
        }
        MorphBack();
    }

    public void Animate3D(Vector3 targetPosition)
    {
        // events is first assigned here, so SetAnimatorTriggerActivity needs Animate3D to have run
        // first.
        events = Events.Instance;
        Vector3 transformPosition = targetPosition;
        // For example, a target at (1, 0, 2) spawns at (1, 0.4, 2) and drops to the target.
        transformPosition.y = spawnHeight;
        transform.position = transformPosition;
        events.DoNewActivity(CreateDrop3D(targetPosition));
    }

    public StoneDrop3DActivity CreateDrop3D(Vector3 targetPosition)
    {
        return new StoneDrop3DActivity(targetPosition, transform);
    }

    public void SetMesh(bool isWhite)
    {
        this.isWhite = isWhite;
        // isWhite is kept so that MeshMorph later picks the prefab of the matching colour.
        BaseMesh = Instantiate(stoneLibrary.GetStone3dPrefab(isWhite), meshRoot);
    }

	public void SetTextures(Sprite iconSprite, bool isSpriteFlipped)
    {
        iconRenderer.material.mainTexture = iconSprite.texture;
        Vector3 scale = iconRenderer.transform.localScale;
        // Taking Abs first makes the result depend only on the flag. For example, an x scale of -1
        // with isSpriteFlipped false becomes 1.
        scale.x = Mathf.Abs(scale.x);
        if (isSpriteFlipped)
        {
            scale.x *= -1;          
        }
        iconRenderer.transform.localScale = scale;
    }

    public void HideIcon()
    {
        iconRenderer.enabled = false;
    }

    public void HideMesh()
    {
        // Acts only after a morph, and then shows the base mesh again if there is one.
        if (CurrentMesh != null)
        {
            CurrentMesh.SetActive(false);

            if (BaseMesh != null)
            {
                BaseMesh.SetActive(true);
            }
        }
    }

    public void Break()
    {
        Destroy(gameObject);
    }

    public MeshRenderer GetIcon()
    {
        return iconRenderer;
    }

    public void SetAnimatorTriggerActivity(AnimatorTriggerActivity animatorTriggerActivity)
    {
        this.animatorTriggerActivity = animatorTriggerActivity;
        events.DoNewActivity(animatorTriggerActivity);
    }

    public void MeshMorph(StoneType stoneType, bool isFlipped = false)
    {
        // Special cases: Bomb, Shield
        GameObject newMesh = stoneLibrary.GetPower3dPrefab(stoneType, isWhite);
        
		// When there is no power prefab for the type, the base mesh stays visible and CurrentMesh
		// is left as it was.
		if (newMesh != null)
        {
            // Set all non-regular-stone meshes to inactive, but not bomb/shield
            // because their base mesh is used in their power.
            if (stoneType != StoneType.Shield && stoneType != StoneType.Bomb)
            {
                BaseMesh.SetActive(false);
            }

            // Every morph instantiates a fresh copy under animContainer.
            CurrentMesh = Instantiate(newMesh, animContainer);
        }

        // Unflip
        if (isFlipped)
        {
            // Negating x mirrors the whole mesh root on every call, so two flipped morphs cancel
            // each other out.
            Vector3 localScale = meshRoot.transform.localScale;
            localScale.x *= -1;
            meshRoot.transform.localScale = localScale;
        }
    }

    public void MeshMorph(bool isFlipped=false)
    {
        // Uses the type stored by SetStoneType, which must be called first.
        MeshMorph(stoneType, isFlipped);
    }

    public void SetStoneType(StoneType stoneType)
    {
        this.stoneType = stoneType;
    }

	public Animator GetAnimator()
	{
		return animator;
	}

    private void MorphBack()
    {
        if (CurrentMesh != null)
        {
            CurrentMesh.SetActive(false);
            BaseMesh.SetActive(true);
        }
    }
}
