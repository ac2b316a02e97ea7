/*
 * Mutable integer (x, y) pair used both as a board coordinate and as a step direction. Because it
 * is a struct, assignment copies it, and Add changes only the variable it is called on. Equality
 * and the operators compare or combine both components.
 */
using System;
using UnityEngine;

public struct IndexPair
{
    public int x;
    public int y;

    public IndexPair(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public void Add(int x, int y)
    {
        this.x += x;
        this.y += y;
    }

    public void Add(IndexPair other)
    {
        Add(other.x, other.y);
    }

    public override bool Equals(object obj)
    {
        if (obj is IndexPair)
        {
            IndexPair o = (IndexPair)obj;
            return this.x == o.x && this.y == o.y;
        }

        return false;
    }

    public override int GetHashCode()
    {
        // Combines a seed with the base struct hash and both components by repeated
        // multiply-and-add.
        var hashCode = 1502939027;
        hashCode = hashCode * -1521134295 + base.GetHashCode();
        hashCode = hashCode * -1521134295 + x.GetHashCode();
        hashCode = hashCode * -1521134295 + y.GetHashCode();
        return hashCode;
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ")";
    }

    public static bool operator ==(IndexPair left, IndexPair right)
    {
        return left.Equals(right);
    }

    public static bool operator !=(IndexPair left, IndexPair right)
    {
        return !(left == right);
    }

    public static IndexPair operator +(IndexPair left, IndexPair right)
    {
        return new IndexPair(left.x + right.x, left.y + right.y);
    }

    public static IndexPair operator -(IndexPair left, IndexPair right)
    {
        return new IndexPair(left.x - right.x, left.y - right.y);
    }

    public int Distance(IndexPair other)
    {
        // Chebyshev distance, the larger axis gap: (0,0) to (3,1) is 3, so diagonal neighbours are
        // 1 apart.
        return Mathf.Max(Mathf.Abs(x - other.x), Mathf.Abs(y - other.y));
    }
}
