/*
 * Groups a BubbleState, two integer bubble-game values and a BubbleRecord list that starts empty
 * rather than null.
 */
using System.Collections.Generic;
using System.Reflection;

[Obfuscation(Exclude = true)]
public class GameState
{
    public BubbleState bubbleState;
    public int bubbleGameRecord;
    public int bubbleGameBestLevel;
    public List<BubbleRecord> topTable = new List<BubbleRecord>();
}
