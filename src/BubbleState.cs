/*
 * Holds an attempt count and a last-activation value stored as a long, each exposed through a
 * plain get/set property; the two-argument constructor fills both, while the empty one leaves them
 * zero.
 */
using System.Reflection;

[Obfuscation(Exclude = true)]
public class BubbleState
{
    private int m_Attempts;
    private long m_LastActivation;

    public BubbleState()
    {
    }

    public BubbleState(int attempts, long lastActivation)
    {
        m_Attempts = attempts;
        m_LastActivation = lastActivation;
    }

    public int Attempts
    {
        get
        {
            return m_Attempts;
        }
        set
        {
            m_Attempts = value;
        }
    }

    public long LastActivation
    {
        get
        {
            return m_LastActivation;
        }
        set
        {
            m_LastActivation = value;
        }
    }

}
