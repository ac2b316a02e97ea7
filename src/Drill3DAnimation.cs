/*
 * Stone3DAnimation that always passes isFlipped as false and adds nothing else.
 */
using UnityEngine;

public class Drill3DAnimation : Stone3DAnimation
{
    public Drill3DAnimation(Stone3D stone3D) : base(stone3D, false)
	{
	}
}
