/*
 * Logs the size of a list copied from another list before and after removing an element from the
 * source. The copy keeps its own elements, so it logs 3 both times.
 */
using System.Collections.Generic;
using UnityEngine;

public class Test : MonoBehaviour
{
    private List<int> origin = new List<int>() { 0, 1, 2 };

    public void Execute()
    {
        var temp = new List<int>();
        temp.AddRange(origin);
        Debug.Log(temp.Count);
        origin.RemoveAt(0);
        Debug.Log(temp.Count);
        Debug.Log(temp.ToString());
    }
}
