/*
 * A plain record that pairs a name with a points value; the empty constructor leaves both at their
 * defaults.
 */
using System.Reflection;

[Obfuscation(Exclude = true)]
public class BubbleRecord
{
    public string name;
    public int points;

    public BubbleRecord()
    {
    }

    public BubbleRecord(string name, int points)
    {
        this.name = name;
        this.points = points;
    }
}
