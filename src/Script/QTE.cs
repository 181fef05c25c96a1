/*
 * Drives a timed directional prompt. Start picks a direction, taken from a random sequence when
 * none is given, and each Update advances a timer against that direction's window set by SetTime.
 * The state moves from None to Start, calling handleStart once the timer passes the window's
 * start. It then moves from Start to End, calling handleEnd when the window closes or End has
 * recorded the player's direction. handleEnd receives the prompted direction and the answered one,
 * which stays Max when time ran out.
 */
using System;

public class QTE
{
    public enum Types
    {
        Up = 0,
        Down = 1,
        Left = 2,
        Right = 3,
        Max = 4,
    }

    public struct EvtTime
    {
        public float start;
        public float end;

        public EvtTime(float s, float e)
        {
            start = s;
            end = e;
        }
    }

    enum Status
    {
        None,
        Start,
        End,
    }

    Status m_status = Status.None;
    float m_time = 0;
    bool m_end = false;

    Utils.RndSequences<Types> m_rndTypes = new Utils.RndSequences<Types>(new Types[] {Types.Up, Types.Down, Types.Left, Types.Right});
    Types m_srcType = Types.Max;
    Types m_dstType = Types.Max;
    /// <summary>
    /// Indexed by Types. An entry left at its default of 0 and 0 never starts, because the timer is
    /// clamped to an end of 0 and must exceed the start.
    /// </summary>
    EvtTime[] m_evtTimes = new EvtTime[4];

    System.Action<Types> m_handleStart;
    System.Action<Types, Types> m_handleEnd;

    public QTE()
    {
    }

    public Types type
    {
        get { return m_srcType; }
    }

    public System.Action<Types> handleStart
    {
        get { return m_handleStart; }
        set { m_handleStart = value; }
    }

    public System.Action<Types, Types> handleEnd
    {
        get { return m_handleEnd; }
        set { m_handleEnd = value; }
    }

    public bool isStarted
    {
        get { return m_status == Status.Start; }
    }

    public void Update()
    {
        // Max means Start has not been called yet.
        if (m_srcType == Types.Max)
            return;

        EvtTime timer = m_evtTimes[(int) m_srcType];

        m_time += UnityEngine.Time.deltaTime;
        // With a window of 0.5 to 2, handleStart fires on the first Update after 0.5, and the
        // clamp holds m_time at exactly 2 so handleEnd fires there unless End came first.
        m_time = UnityEngine.Mathf.Min(m_time, timer.end);
        // Start and End never fire in the same Update, so handleEnd comes at least one frame after
        // handleStart.
        if (m_status == Status.None && m_time > timer.start)
        {
            m_status = Status.Start;
            if (m_handleStart != null)
                m_handleStart(m_srcType);
        }
        else if (m_status == Status.Start)
        {
            if (m_time >= timer.end || m_end)
            {
                m_status = Status.End;
                if (m_handleEnd != null)
                    m_handleEnd(m_srcType, m_dstType);
            }
        }
    }

    public void SetTime(Types type, float start, float end)
    {
        if (type != Types.Max)
        {
            m_evtTimes[(int) type] = new EvtTime(start, end);
        }
        else
        {
            // Max sets the same window for all four directions.
            for (int i = 0; i < 4; ++i)
            {
                m_evtTimes[i] = new EvtTime(start, end);
            }
        }
    }

    public void Start(Types type = Types.Max)
    {
        m_srcType = (type == Types.Max) ? m_rndTypes.Gen() : type;
        m_dstType = Types.Max;
        m_status = Status.None;
        m_time = 0;
        m_end = false;
    }

    public void End(Types type)
    {
        // Answers given before the start fires or after the end has fired are ignored.
        if (m_status != Status.Start)
            return;
        m_dstType = type;
        m_end = true;
    }

    public static Types TypesByInputDirection(InputMgr.DirectionTypes type)
    {
        switch (type)
        {
            case InputMgr.DirectionTypes.Up:
                return Types.Up;
            case InputMgr.DirectionTypes.Down:
                return Types.Down;
            case InputMgr.DirectionTypes.Left:
                return Types.Left;
            case InputMgr.DirectionTypes.Right:
                return Types.Right;
            default:
                return Types.Max;
        }
    }
}
