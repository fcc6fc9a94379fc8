// The start's commands: what a player does on the screen, given as lines of text (see README).
// A name may hold spaces ("Pause Button"): the longest run of words that names an active object is taken.
// "peer ..." lines go to the [Peer("word")] methods of the parts that drive a second player.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Commands
{
	[AttributeUsage(AttributeTargets.Method)]
	public class PeerAttribute : Attribute
	{
		public readonly string Word;
		public PeerAttribute(string word) { Word = word; }
	}

	public const string Help = "Commands: click NAME, press NAME, release NAME, drag NAME DX DY, send NAME MSG [ARG], type NAME TEXT, submit NAME, slide NAME VALUE, label NAME, pos NAME, album FILE, alert BUTTON, peer ..., frames N, quit";

	// Runs one line; false when it names nothing that is there.
	public static bool Run(string line)
	{
		string[] cmd = line.Trim().Split(new[] { ' ' }, 2);
		string arg = cmd.Length > 1 ? cmd[1].Trim() : "";
		string rest;
		GameObject go;
		switch (cmd[0])
		{
			case "click":
			case "press":
			case "release":
				go = Target(arg, out rest);
				if (go == null) return Missing(arg);
				if (Disabled(go, arg)) return false;
				if (cmd[0] == "click") go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				else go.SendMessage("OnPress", cmd[0] == "press", SendMessageOptions.DontRequireReceiver);
				break;
			case "drag":
				// As NGUI's UICamera: a press, the pointer moved and a drag by (DX, DY) pixels, a frame, then the release.
				go = Target(arg, out rest);
				string[] by = rest.Split(' ');
				if (go == null || by.Length != 2) return Missing(arg);
				if (Disabled(go, arg)) return false;
				Vector2 delta = new Vector2(float.Parse(by[0], CultureInfo.InvariantCulture), float.Parse(by[1], CultureInfo.InvariantCulture));
				go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				Input.SetMousePosition(Input.mousePosition + (Vector3)delta);
				go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
				EngineLoop.RunFrames(1);
				go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				break;
			case "send":
				go = Target(arg, out rest);
				if (go == null || rest == "") return Missing(arg);
				string[] msg = rest.Split(new[] { ' ' }, 2);
				if (msg.Length > 1) go.SendMessage(msg[0], Value(msg[1].Trim()));
				else go.SendMessage(msg[0]);
				break;
			case "type":
				go = Target(arg, out rest);
				UIInput input = go != null ? go.GetComponent<UIInput>() : null;
				UIInputDynamic field = go != null ? go.GetComponent<UIInputDynamic>() : null;
				if (input == null && field == null) return Missing(arg);
				if (input != null) input.text = rest;
				else field.text = rest;
				break;
			case "submit":
				go = Target(arg, out rest);
				if (go == null || go.GetComponent<UIInput>() == null) return Missing(arg);
				go.GetComponent<UIInput>().Submit();
				break;
			case "slide":
				go = Target(arg, out rest);
				UISlider slider = go != null ? go.GetComponent<UISlider>() : null;
				if (slider == null) return Missing(arg);
				slider.sliderValue = float.Parse(rest, CultureInfo.InvariantCulture);
				break;
			case "label":
				go = Target(arg, out rest);
				UILabel label = go != null ? go.GetComponentInChildren<UILabel>() : null;
				UIInput typed = go != null ? go.GetComponent<UIInput>() : null;
				if (label == null && typed == null) return Missing(arg);
				Console.WriteLine("Label " + arg + ": " + (label != null ? label.text : typed.text));
				break;
			case "pos":
				go = Target(arg, out rest);
				if (go == null) return Missing(arg);
				Console.WriteLine("Position " + arg + ": " + go.transform.localPosition + " (world " + go.transform.position + ")");
				break;
			case "alert":
				if (!Prime31.EtceteraAndroid.ClickAlertButton(arg)) { Console.WriteLine("No alert button " + arg); return false; }
				break;
			case "album":
				if (!Prime31.EtceteraAndroid.ChoosePicture(arg)) { Console.WriteLine("No album prompt or no picture " + arg); return false; }
				break;
			case "peer":
				string[] p = arg.Split(new[] { ' ' }, 2);
				MethodInfo m = typeof(Commands).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					.FirstOrDefault(k => k.GetCustomAttribute<PeerAttribute>() != null && k.GetCustomAttribute<PeerAttribute>().Word == p[0]);
				if (m == null) { Console.WriteLine("No peer command " + p[0]); return false; }
				m.Invoke(null, new object[] { p.Length > 1 ? p[1].Trim() : "" });
				break;
			case "frames":
				EngineLoop.RunFrames(int.Parse(arg));
				return true;
			case "quit":
				Application.Quit();
				return true;
			case "":
				return true;
			default:
				Console.WriteLine(Help);
				return false;
		}
		EngineLoop.RunFrames(1);
		return true;
	}

	// The active object named by the longest leading run of words; rest is what follows the name.
	static GameObject Target(string arg, out string rest)
	{
		string[] words = arg.Split(' ');
		for (int n = words.Length; n > 0; n--)
		{
			GameObject go = GameObject.Find(string.Join(" ", words, 0, n));
			if (go != null) { rest = string.Join(" ", words, n, words.Length - n); return go; }
		}
		rest = "";
		return null;
	}

	static object Value(string s)
	{
		float f;
		bool b;
		if (bool.TryParse(s, out b)) return b;
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		return s;
	}

	// NGUI's camera reaches only enabled colliders: a button whose collider the game turned off takes no touch.
	static bool Disabled(GameObject go, string arg)
	{
		if (go.collider == null || go.collider.enabled) return false;
		Console.WriteLine(arg + ": its collider is disabled, the touch reaches nothing");
		return true;
	}

	static bool Missing(string arg)
	{
		Console.WriteLine("No active GameObject " + arg);
		return false;
	}
}
