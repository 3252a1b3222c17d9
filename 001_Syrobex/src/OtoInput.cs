/*
 * Represents one input event as a value type: its phase (idle, press, holding, release), a flick
 * direction, an integer timestamp, a screen coordinate, a settable input vector and a SkillCalled
 * flag. The shorter constructors chain into the full one and fill in defaults, so every
 * construction path goes through the same field reset. Timestamp and coordinate can only be set
 * during construction because their setters are private. Null returns the all-default value.
 */
using System;
using UnityEngine;

public struct OtoInput
{
    public enum TYPE
    {
        IDLE = 0,
        PRESS,
        HOLDING,
        RELEASE,
    }

    public enum FLICKTYPE
    {
        LEFT = 0,
        RIGHT,
        UP,
        DOWN,
        SIZE,
        OFFSET,
        ALL
    }

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private TYPE m_Type;
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private FLICKTYPE m_FlickType;
    public const float flickThreshold = 0.02f;
    public const float holdingFlickThreshold = 0.02f;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int m_Timestamp2;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Vector2 m_Coord;
    public bool SkillCalled;
    
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Vector2 m_vInputVector;


    public OtoInput(TYPE type, FLICKTYPE ftype, int timestamp2, Vector2 coord)
    {
        // Zeroing the whole struct first is required before calling property setters inside a
        // struct constructor, and it also leaves inputVector at zero.
        this = new OtoInput();
		Type = type;
		FlickType = ftype;
		this.Timestamp2 = timestamp2;
        SkillCalled = false;
        this.Coord = coord;
    }

    /// <summary>
    /// Without an explicit flick type, OFFSET is used; the two-argument form further defaults the
    /// coordinate to Vector2.zero.
    /// </summary>
    public OtoInput(TYPE type, int timestamp2, Vector2 coord) : this(type, FLICKTYPE.OFFSET, timestamp2, coord) { }
    public OtoInput(TYPE type, int timestamp2) : this(type, timestamp2, Vector2.zero) { }

    public TYPE Type
    {
        get
        {
		    return m_Type;
        }
        set
        {
            m_Type = value;
        }
    }

    public FLICKTYPE FlickType 
    {
        get
        {
            return m_FlickType;
        }
        set
        {
            m_FlickType = value;
        }
    }

    public int Timestamp2
    {
        get
        {
            return this.m_Timestamp2;
        }

        private set
        {
            m_Timestamp2 = value;
        }
    }

    public Vector2 Coord
    {
        get
        {
            return m_Coord;
        }

        private set
        {
            m_Coord = value;
        }
    }

    public Vector2 inputVector 
    {
        get
        {
            return m_vInputVector;
        }
        set
        {
            m_vInputVector = value;
        }
    }

    /// <summary>
    /// The default struct has both enums at their 0 members (IDLE, LEFT), timestamp 0, coordinate
    /// zero and SkillCalled false.
    /// </summary>
    public static OtoInput Null() 
    {
        return new OtoInput();
    }

    public override string ToString()
    {
        // Only type, timestamp and coordinate are printed; flick type, inputVector and SkillCalled
        // are left out.
        return "{type = " + Type + ", timestamp = " + Timestamp2 + ", coord = " + Coord + "}";
    }
}
