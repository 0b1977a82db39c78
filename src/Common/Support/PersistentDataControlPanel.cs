/*
 * Browses the app's persistent data folder as a control panel page. It lists subfolders and files,
 * moves into folders and back up, previews .jpg and .png files as a texture, and deletes entries.
 * The Initialise event sets the start path and creates the lists, so Refresh must not run before
 * it. Show rescans the folder, and so does ChangePage when this panel is the current drawer. Draw
 * rescans after any navigation or delete.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

namespace Common.Support
{
	public class PersistentDataControlPanel : MonoBehaviour, IControlPanelDrawer, IControlPanelEventHandler
	{
		#region variables

		/// <summary>
		/// Shared data for one listing row; lastWrite is displayed in the en-GB format.
		/// </summary>
		class Item
		{
			public string path;
			public string displayName;
			public DateTime lastWrite;
		}

		class FileItem : Item
		{
			public string extension;
			/// <summary>
			/// True only for a .jpg or .png extension, compared case-insensitively; it enables the
			/// View button.
			/// </summary>
			public bool image;
		}

		class FolderItem : Item
		{
		}

		/// <summary>
		/// The folder being listed; [PARENT] is hidden at persistentDataPath, so Draw never offers
		/// a step above it.
		/// </summary>
		string path;
		List <FileItem> files;
		List <FolderItem> folders;
		/// <summary>
		/// Preview of the last viewed image; it is destroyed before replacement and on every
		/// Refresh.
		/// </summary>
		Texture2D texture;
		Vector2 scroll = Vector2.zero;

		#endregion

		#region event handling

		void IControlPanelEventHandler.OnEvent(ControlPanelEvent e)
		{
			if (e == ControlPanelEvent.Initialise) {
				path = Application.persistentDataPath;
				files = new List<FileItem> ();
				folders = new List<FolderItem> ();
			} else if (e == ControlPanelEvent.Show) {
				Refresh ();
			} else if (e == ControlPanelEvent.ChangePage) {
				if (ControlPanel.Instance.currentDrawer != null && ControlPanel.Instance.currentDrawer.component == this) {
					Refresh ();
				}
			}
		}

		#endregion

		#region draw

		void IControlPanelDrawer.Draw(Rect r)
		{
			float h = 0.04f;

			GUILayout.Label (path, CP.LO (1f, h));

			// Refresh

			if (GUILayout.Button ("Refresh", CP.LO (0.5f, h))) {
				Refresh ();
			}

			// Image

			if (texture != null) {
				GUILayout.Box (texture, CP.LO (1f, 0.35f));
			}

			scroll = GUILayout.BeginScrollView (scroll, "box", CP.LO (1f, 0f));

			// Deferred so the lists are not cleared while the foreach loops below still enumerate
			// them, which would throw; Refresh runs once, after both loops.
			bool refresh = false;

			// Parent Folder

			if (path != Application.persistentDataPath && GUILayout.Button ("[PARENT]", CP.LO (0.4f, h))) {
				path = Directory.GetParent (path).FullName;
				refresh = true;
			}

			// Folder

			foreach (FolderItem folder in folders) {
				GUILayout.BeginHorizontal ();

				// Path

				if (GUILayout.Button (folder.displayName, CP.LO (0.4f, h))) {
					path = folder.path;
					refresh = true;
				}

				// Last Write

				GUILayout.Label (folder.lastWrite.ToStringEnglishGB(), CP.LO (0.2f, h));

				// space

				GUILayout.Space (CP.PW (0.25f));

				// Delete

				if (GUILayout.Button ("Delete", CP.LO (0.1f, h))) {
					// A recursive delete removes the folder together with everything inside it.
					Directory.Delete (folder.path, true);
					refresh = true;
				}

				GUILayout.EndHorizontal ();
			}

			GUILayout.Space (CP.PH (0.02f));

			// File
		
			foreach (FileItem i in files) {
				GUILayout.BeginHorizontal ();

				// name

				GUILayout.Label (i.displayName, CP.LO (0.4f, h));

				// last write

				GUILayout.Label (i.lastWrite.ToStringEnglishGB(), CP.LO (0.2f, h));

				// view

				GUI.enabled = i.image;
				// Reads the file's bytes into a new texture after destroying the old one;
				// LoadImage resizes the 0x0 texture to the image's size.
				if (GUILayout.Button ("View", CP.LO (0.2f, h))) {
					byte[] b = File.ReadAllBytes (i.path);
					Destroy (texture);
					texture = new Texture2D (0, 0);
					texture.LoadImage (b);
				}
				// Re-enabled so the Space and Delete controls in this row stay usable.
				GUI.enabled = true;

				// space

				GUILayout.Space (CP.PW (0.05f));

				// delete

				if (GUILayout.Button ("Delete", CP.LO (0.1f, h))) {
					File.Delete (i.path);
					refresh = true;
				}

				GUILayout.EndHorizontal ();
			}
	
			if (refresh) {
				Refresh ();
			}

			GUILayout.EndScrollView ();
		}

		void Refresh()
		{
			// Any image shown is dropped (and destroyed), even if its file still exists.
			Destroy (texture);
			texture = null;

			files.Clear ();
			folders.Clear ();

			string[] filePaths = Directory.GetFiles (path);

			foreach (string s in filePaths) {
				FileItem i = new FileItem();
				i.path = s;
				i.displayName = Path.GetFileName (s);
				i.lastWrite = File.GetLastWriteTime (s);
				i.extension = Path.GetExtension (s);
				string ext = i.extension.ToLower ();
				// For example, 'Shot.PNG' gives '.png' and counts as an image, while '.jpeg' does
				// not.
				i.image = (ext == ".jpg" || ext == ".png");
				files.Add (i);
			}

			string[] folderPaths = Directory.GetDirectories (path);

			foreach (string s in folderPaths) {
				FolderItem i= new FolderItem ();
				i.path = s;
				// Brackets mark folders in the list; for example, 'Saves' shows as '[Saves]'.
				i.displayName = "[" + Path.GetFileName (s) + "]";
				i.lastWrite = File.GetLastWriteTime (s);
				folders.Add (i);
			}
		}

		#endregion
	}
}
