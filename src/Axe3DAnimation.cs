/*
 * Passes the stone and flip flag straight to Stone3DAnimation, adding nothing.
 */
using UnityEngine;

public class Axe3DAnimation : Stone3DAnimation
{
    public Axe3DAnimation(Stone3D stone3D, bool isFlipped = false) : base(stone3D, isFlipped)
    {
    }
}
