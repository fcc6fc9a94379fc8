// Stand-in for Prime31's Etcetera Android plugin (native alerts and photo album; device service, not rebuilt here): an alert is logged and kept as the current alert until the host or a test answers it with ClickAlertButton; an album prompt waits until the host or a test picks a picture file with ChoosePicture, which is copied under the prompt's name into persistentDataPath and handed to albumChooserSucceededEvent.
using System;
using System.IO;
using UnityEngine;

namespace Prime31
{
	public class EtceteraAndroidManager
	{
		public static event Action<string> alertButtonClickedEvent;
		public static event Action alertCancelledEvent;
		public static event Action<string> albumChooserSucceededEvent;

		internal static void AlbumChooserSucceeded(string path)
		{
			if (albumChooserSucceededEvent != null)
				albumChooserSucceededEvent(path);
		}

		internal static void AlertButtonClicked(string button)
		{
			if (alertButtonClickedEvent != null)
				alertButtonClickedEvent(button);
		}
	}

	public static class EtceteraAndroid
	{
		public class Alert
		{
			public string title, message;
			public string[] buttons;
		}

		// The alert on screen, or null.
		public static Alert CurrentAlert { get; private set; }

		public static void showAlert(string title, string message, string positiveButton)
		{
			CurrentAlert = new Alert { title = title, message = message, buttons = new[] { positiveButton } };
			Debug.Log("Alert: " + title + ": " + message + " [" + positiveButton + "]");
		}

		// The player presses the alert's button with this text; false when no alert has it.
		public static bool ClickAlertButton(string buttonText)
		{
			if (CurrentAlert == null || Array.IndexOf(CurrentAlert.buttons, buttonText) < 0)
				return false;
			CurrentAlert = null;
			EtceteraAndroidManager.AlertButtonClicked(buttonText);
			return true;
		}

		// The file name of the album prompt waiting for a pick, or null.
		public static string AlbumPrompt { get; private set; }

		public static void promptForPictureFromAlbum(string name)
		{
			AlbumPrompt = name;
			Debug.Log("Album: choose a picture (saved as " + name + ")");
		}

		// The player picks the picture at file for the waiting album prompt; false when none waits or there is no such file.
		public static bool ChoosePicture(string file)
		{
			if (AlbumPrompt == null || !File.Exists(file))
				return false;
			string path = Path.Combine(Application.persistentDataPath, AlbumPrompt);
			AlbumPrompt = null;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.Copy(file, path, true);
			EtceteraAndroidManager.AlbumChooserSucceeded(path);
			return true;
		}

		public static Vector2 getImageSizeAtPath(string filePath)
		{
			Texture2D image = textureFromFileAtPath(filePath);
			return image != null ? new Vector2(image.width, image.height) : Vector2.zero;
		}

		// Rewrites the image file at filePath scaled by scale in both directions.
		public static void scaleImageAtPath(string filePath, float scale)
		{
			Texture2D image = textureFromFileAtPath(filePath);
			if (image == null)
				return;
			int w = Math.Max(1, (int)(image.width * scale)), h = Math.Max(1, (int)(image.height * scale));
			Texture2D scaled = new Texture2D(w, h);
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
					scaled.SetPixel(x, y, image.GetPixel(x * image.width / w, y * image.height / h));
			File.WriteAllBytes(filePath, scaled.EncodeToPNG());
		}

		public static Texture2D textureFromFileAtPath(string filePath)
		{
			if (!File.Exists(filePath))
				return null;
			Texture2D texture = new Texture2D(0, 0);
			return texture.LoadImage(File.ReadAllBytes(filePath)) ? texture : null;
		}
	}
}
