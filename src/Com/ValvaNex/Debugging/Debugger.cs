/*
 * Writes any object's ToString into the Text component of the scene object named LogText.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Com.ValvaNex.Debugging
{
    public class Debugger
    {
		public static void SetLog(System.Object log)
		{
			GameObject.Find("LogText").GetComponent<Text>().text = log.ToString();
		}
    }
}
