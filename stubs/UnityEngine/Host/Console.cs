// Stand-in for the Unity screen and touch input (see README): a text console with the commands
// show [path], click <path>, drag <from> <to>, type <path> <text>, wait <seconds>, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		private static readonly object printLock = new object();
		private static TextWriter output;
		private static StringBuilder capture;

		//Debug 和控制台的输出都走这里
		internal static void Print(string line)
		{
			lock (printLock)
			{
				if (capture != null)
					capture.Append(line).Append('\n');
				else
				{
					TextWriter w = output ?? Console.Out;
					w.WriteLine(line);
					w.Flush();
				}
			}
		}

		public static void RunConsole(TextReader input, TextWriter writer)
		{
			output = writer;
			string line;
			while (!quit)
			{
				line = input.ReadLine();
				if (line == null)
				{
					//输入结束即退出
					Application.Quit();
					break;
				}
				if (line.Trim().Length == 0)
					continue;
				writer.WriteLine("> " + line.Trim());
				writer.Write(Execute(line));
				writer.Flush();
			}
		}

		//执行一条命令，返回其输出（含期间的 Debug 日志）
		public static string Execute(string commandLine)
		{
			var sb = new StringBuilder();
			StringBuilder old;
			lock (printLock)
			{
				old = capture;
				capture = sb;
			}
			try
			{
				Run(commandLine.Trim());
			}
			catch (Exception e)
			{
				Print("error: " + e);
			}
			finally
			{
				lock (printLock)
					capture = old;
			}
			return sb.ToString();
		}

		private static void Run(string line)
		{
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp);
			string arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			GameObject go;
			switch (cmd)
			{
				case "show":
					go = null;
					if (arg.Length > 0 && (go = Resolve(arg, true)) == null)
						return;
					foreach (var g in AllActive(go))
						Print(Describe(g));
					break;
				case "click":
					if ((go = Resolve(arg, true)) == null)
						return;
					Click(go);
					RunFrames(1);
					break;
				case "drag":
					Drag(arg);
					break;
				case "type":
					TypeText(arg);
					break;
				case "wait":
					float seconds;
					if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
						Print("error: wait <seconds>");
					else
						Wait(seconds);
					break;
				case "quit":
					Application.Quit();
					break;
				default:
					Print("error: unknown command: " + cmd + " (show [path], click <path>, drag <from> <to>, type <path> <text>, wait <seconds>, quit)");
					break;
			}
		}

		//完整路径，或路径的唯一结尾
		private static GameObject Resolve(string path, bool report)
		{
			path = path.Trim().TrimStart('/');
			var matches = new List<GameObject>();
			foreach (var go in AllActive())
			{
				string p = PathOf(go);
				if (p == path)
					return go;
				if (p.EndsWith("/" + path))
					matches.Add(go);
			}
			if (matches.Count == 1)
				return matches[0];
			if (report)
				Print(matches.Count == 0 ? "error: no active object at path: " + path : "error: ambiguous path: " + path + " (" + matches.Count + " objects)");
			return null;
		}

		private static string Describe(GameObject go)
		{
			var sb = new StringBuilder(PathOf(go));
			var input = go.GetComponent<TMP_InputField>();
			var tmp = go.GetComponent<TMP_Text>();
			var text = go.GetComponent<Text>();
			var toggle = go.GetComponent<Toggle>();
			var slider = go.GetComponent<Slider>();
			var button = go.GetComponent<Button>();
			if (tmp != null)
				sb.Append(" text=\"").Append(Escape(tmp.text)).Append('"');
			if (text != null)
				sb.Append(" text=\"").Append(Escape(text.text)).Append('"');
			if (input != null)
				sb.Append(" input=\"").Append(Escape(input.text)).Append('"');
			if (toggle != null)
				sb.Append(" toggle=").Append(toggle.isOn ? "on" : "off");
			if (slider != null)
				sb.Append(" slider=").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture));
			if (button != null)
				sb.Append(button.interactable ? " [button]" : " [button disabled]");
			else if (toggle == null && (go.GetComponent<IPointerClickHandler>() != null || go.GetComponent<IPointerDownHandler>() != null))
				sb.Append(" [clickable]");
			return sb.ToString();
		}

		private static string Escape(string s)
		{
			return (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n");
		}

		//按下、抬起、点击，与 Unity 一样沿父节点冒泡到第一个有处理者的物体
		private static void Click(GameObject go)
		{
			// No raycast is made: the named object gets the events even when other objects cover
			// it, where Unity would hit the topmost raycast target.
			bool scene = PointAt(go);
			var data = new PointerEventData(EventSystem.current);
			data.position = Input.mousePosition;
			data.pointerEnter = go;
			// Down and up both report in the single frame after the click; a real tap in Unity
			// spreads them over at least two frames.
			Input.clickFrame = Time.frameCount + 1;
			GameObject down = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data));
			data.pointerPress = down ?? FindHandler<IPointerClickHandler>(go);
			GameObject up = ExecuteHierarchy<IPointerUpHandler>(go, h => h.OnPointerUp(data));
			// The click goes to the named object's hierarchy even when the down went to another
			// object; Unity clicks only when the press and click handlers are the same object.
			GameObject click = ExecuteHierarchy<IPointerClickHandler>(go, h => h.OnPointerClick(data));
			if (down == null && up == null && click == null && !scene)
				Print("error: nothing to click at: " + PathOf(go));
		}

		//指针移到物体上：场景物体取其屏幕位置（触摸总会到达 Input），界面物体（或没有相机时）取屏幕中心；返回是否场景物体
		private static bool PointAt(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				if (t.gameObject.GetComponent<Canvas>() != null)
				{
					// Every UI object puts the pointer at the screen centre, so data.position does
					// not say where on the UI the press was.
					Input.pointer = Input.Center;
					return false;
				}
			Camera cam = Camera.main;
			Input.pointer = cam == null ? Input.Center : cam.WorldToScreenPoint(go.transform.position);
			return cam != null;
		}

		//drag <from> <to>：在 from 按下，移到 to，按住半秒后抬起；from 与 to 相同即长按。抬起与 Unity 一样发给按下的物体，落在原物体上才算点击
		private static void Drag(string arg)
		{
			GameObject from = null, to = null;
			for (int i = arg.IndexOf(' '); i > 0 && to == null; i = arg.IndexOf(' ', i + 1))
			{
				from = Resolve(arg.Substring(0, i), false);
				to = from == null ? null : Resolve(arg.Substring(i + 1), false);
			}
			if (to == null)
			{
				Print("error: drag <from> <to>: no two active objects at: " + arg);
				return;
			}
			// No begin-drag, drag, drop, enter or exit events are sent; Unity's input module sends
			// them while the pointer moves.
			var data = new PointerEventData(EventSystem.current);
			PointAt(from);
			data.position = Input.mousePosition;
			data.pointerEnter = from;
			Input.pressFrame = Time.frameCount + 1;
			data.pointerPress = ExecuteHierarchy<IPointerDownHandler>(from, h => h.OnPointerDown(data));
			RunFrames(1);
			PointAt(to);
			data.position = Input.mousePosition;
			data.pointerEnter = to;
			Wait(0.5f);
			Input.releaseFrame = Time.frameCount + 1;
			ExecuteHierarchy<IPointerUpHandler>(from, h => h.OnPointerUp(data));
			if (to == from)
				ExecuteHierarchy<IPointerClickHandler>(from, h => h.OnPointerClick(data));
			RunFrames(1);
		}

		private static GameObject FindHandler<T>(GameObject go) where T : class
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				foreach (var c in t.gameObject.components)
					if (c is T && (!(c is Behaviour b) || b.isActiveAndEnabled))
						return t.gameObject;
			return null;
		}

		private static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> action) where T : class
		{
			GameObject target = FindHandler<T>(go);
			if (target == null)
				return null;
			foreach (var c in target.components.ToArray())
				if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled))
				{
					try
					{
						action(h);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			return target;
		}

		//type <path> <text>：路径含空格时取能找到输入框的最短前缀
		private static void TypeText(string arg)
		{
			TMP_InputField field = null;
			string text = "";
			for (int i = arg.IndexOf(' '); field == null; i = arg.IndexOf(' ', i + 1))
			{
				string path = i < 0 ? arg : arg.Substring(0, i);
				GameObject go = Resolve(path, false);
				field = go == null ? null : go.GetComponent<TMP_InputField>();
				text = i < 0 ? "" : arg.Substring(i + 1);
				if (i < 0)
					break;
			}
			if (field == null)
			{
				Print("error: no active input field at: " + arg);
				return;
			}
			field.text = text;
			RunFrames(1);
		}
	}
}
