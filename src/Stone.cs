/*
 * Logical stone that keeps its type, slot and byte value and drives a paired Stone3D for its
 * visuals, queuing animation work as activities through Events. Set3D must run before any member
 * that touches the visual. The events field is assigned only in Animate3D, so PreExecute and
 * Cleanse need Animate3D to have run on the same stone first.
 */
using UnityEngine;

public class Stone
{
    public StoneType stoneType;

    // Slot currently being occupied.
    public Slot Slot { get; set; }

    // Point value of the stone.
    public byte Value { get; set; }

    private Events events;
    private StoneLibrary library;
    private Stone3D stone3D;

    public void Animate3D(Vector3 targetPosition)
    {
        events = Events.Instance;
        stone3D.Animate3D(targetPosition);
        Stone3DAnimation stone3DAnimation = StoneLibrary.GetStone3DAnimation(this);
        events.DoNewActivity(stone3DAnimation.GetActivityAfterDropEnd());

        string trigger = StoneLibrary.StoneToAnimatorTrigger(stoneType);
        // An empty trigger string means the type has no animator step.
        if (trigger.Length > 0)
        {
            stone3D.SetAnimatorTriggerActivity(new AnimatorTriggerActivity(stone3D.GetAnimator(), trigger));
        }
    }

    public void SetValue(byte v)
    {
        Value = v;
        library = StoneLibrary.GetInstance();
        // One colour test on the byte selects both the sprite and the mesh.
        Sprite sprite = library.StoneToSprite(stoneType, BoardData.IsByteWhite(v));
        stone3D.SetMesh(BoardData.IsByteWhite(v));
        stone3D.SetTextures(sprite, library.IsSpriteFlipped(stoneType));
    }

    public void Set3D(Stone3D stone3D)
    {
        this.stone3D = stone3D;
        stone3D.SetStoneType(stoneType);
    }

    public Stone3D Get3D()
    {
        return stone3D;
    }

    public void PreExecute()
    {
        events.DoNewActivity(new StoneIcon3DActivity(stone3D, false));
    }

    public void Cleanse()
    {
        Value = BoardData.CleanseByte(Value);
        // The icon activity gets true here and false in PreExecute.
        events.DoNewActivity(new StoneIcon3DActivity(stone3D, true));
    }

    public void OnPlay()
    {
        // Draw stones are not removed from the current hand.
        if (stoneType != StoneType.Draw)
            Hand.GetCurrentHand().Discard(stoneType);
    }

    public void Break()
    {
        stone3D.Break();
    }

    public StoneDrop3DActivity CreateDrop3D(Vector3 targetPosition)
    {
        return stone3D.CreateDrop3D(targetPosition);
    }

    public Stone3DSlideActivity CreateSlide3D(Vector3 targetPosition)
    {
        // The slide is returned, not queued, so the caller decides when it runs.
        return new Stone3DSlideActivity(targetPosition, stone3D.transform);
    }

    public void MeshMorph()
    {
        stone3D.MeshMorph(false);
    }
}
