/*
 * Stores one text configuration file with recovery through two side files: new content is written
 * to a .new file, the current file is renamed to .bak, the .new file is renamed into place, and
 * the backup is deleted. Load repairs whatever an interrupted save left behind before reading, and
 * Drop deletes all three files. The static overloads build a throwaway instance per call,
 * defaulting the extensions to bak and new and the folder to a subfolder of the user's application
 * data folder.
 */
using System;
using System.IO;
using CommonUtility;
using assert = CommonUtility.Param;

namespace DalleZo.Utility
{
	/// <summary>
	/// Read/Write/Drop a text file configuration, that allows returning to the previous state.
	/// Does not use threads.
	/// </summary>
	public class TextConfigRW
	{
		public static string AvalancheAppDataFolder
		{
			get
			{
				string appDataFolder = System.Environment.GetFolderPath( System.Environment.SpecialFolder.ApplicationData );
				string resultFolder = System.IO.Path.Combine( appDataFolder, "DalleZo Workstation Data" );
				return resultFolder;
			}
		}
		private string myFilePath;
		private string myBakPath;
		private string myNewPath;

		public TextConfigRW( string fName, string bakExt, string newExt, string folder  )
		{
			assert.NotNull( fName, bakExt, newExt, folder );
			initFilePaths( folder, fName, bakExt, newExt );
		}

		[ParametersChecked]
		public TextConfigRW( string fName, string bakExt, string newExt  ) :
			this( fName, bakExt, newExt, AvalancheAppDataFolder )
		{
		}

		[ParametersChecked]
		public TextConfigRW( string fName ) : this( fName, "bak", "new" )
		{
		}

		public string Load()
		{
			// A .new file present at load time means a save never reached its renames, so the last
			// completed configuration is kept instead.
			if( System.IO.File.Exists( myNewPath ) )
				System.IO.File.Delete( myNewPath ); // obviously not completed save

			// At this stage NEW file is removed,
			// we should handle the case when FILE was removed after the
			// BAK file was processed
			if( !System.IO.File.Exists(myFilePath) && System.IO.File.Exists( myBakPath ) )
				System.IO.File.Move(myBakPath, myFilePath );

			// Returns null, not an empty string, when no configuration file exists.
			string content = null;
			if( System.IO.File.Exists( myFilePath ) )
			{
				using ( StreamReader sr = System.IO.File.OpenText( myFilePath ) )
				{
					content = sr.ReadToEnd();
					sr.Close();
				}
			}
			return content;
		}

		public void Save(string content)
		{
			assert.NotNull(content);
			// A stale .new file is deleted first, so AppendText starts an empty file rather than
			// adding to old content.
			if( System.IO.File.Exists(myNewPath) )
				System.IO.File.Delete( myNewPath );

			using(StreamWriter sw = System.IO.File.AppendText( myNewPath ) )
			{
				sw.Write(content);
				sw.Close();
			}

			if( System.IO.File.Exists( myFilePath ) )
			{
				// Obsolete backup file should be deleted before the current
				// configuration file is renamed
				if( System.IO.File.Exists( myBakPath ) )
					System.IO.File.Delete( myBakPath );
				// If the process stops after this move, no configuration file exists; Load then
				// discards the .new file and restores the previous content from .bak.
				System.IO.File.Move( myFilePath, myBakPath );
			}
			System.IO.File.Move( myNewPath, myFilePath );
			// The backup outlives only a save that stopped partway, so after a completed save just
			// the configuration file remains.
			if( System.IO.File.Exists( myBakPath ) )
				System.IO.File.Delete( myBakPath );
		}

		public void Drop()
		{
			if( System.IO.File.Exists( myNewPath ) )
				System.IO.File.Delete( myNewPath );
			if( System.IO.File.Exists( myBakPath ) )
				System.IO.File.Delete( myBakPath );
			if( System.IO.File.Exists( myFilePath ) )
				System.IO.File.Delete( myFilePath );
		}

		private void initFilePaths( string folder, string fName, string bakExt, string newExt )
		{
			myFilePath = System.IO.Path.Combine( folder, fName );
			// With fName "settings.cfg" and the default extensions this gives "settings.cfg.bak"
			// and "settings.cfg.new" in the same folder.
			myBakPath = System.IO.Path.Combine( folder, fName + '.' + bakExt );
			myNewPath = System.IO.Path.Combine( folder, fName + '.' + newExt );
		}

		[ParametersChecked]
		static public string Load(string fName, string bakExt, string newExt, string folder)
		{
			TextConfigRW rw = new TextConfigRW(fName, bakExt, newExt, folder);
			return rw.Load();
		}

		[ParametersChecked]
		static public string Load(string fName, string bakExt, string newExt)
		{
			TextConfigRW rw = new TextConfigRW(fName, bakExt, newExt);
			return rw.Load();
		}

		[ParametersChecked]
		static public string Load(string fName)
		{
			TextConfigRW rw = new TextConfigRW( fName);
			return rw.Load();
		}

		[ParametersChecked]
		static public void Save(string content, string fName, string bakExt, string newExt, string folder)
		{
			TextConfigRW rw = new TextConfigRW(fName, bakExt, newExt, folder);
			rw.Save( content );
		}

		[ParametersChecked]
		static public void Save(string content, string fName, string bakExt, string newExt)
		{
			TextConfigRW rw = new TextConfigRW(fName, bakExt, newExt);
			rw.Save( content );
		}

		[ParametersChecked]
		static public void Save(string content, string fName)
		{
			TextConfigRW rw = new TextConfigRW( fName);
			rw.Save( content );
		}

		[ParametersChecked]
		static public void Drop(string fName, string bakExt, string newExt, string folder)
		{
			TextConfigRW rw = new TextConfigRW(fName, bakExt, newExt, folder);
			rw.Drop();
		}

		[ParametersChecked]
		static public void Drop(string fName, string bakExt, string newExt)
		{
			TextConfigRW rw = new TextConfigRW(fName, bakExt, newExt);
			rw.Drop();
		}

		[ParametersChecked]
		static public void Drop(string fName)
		{
			TextConfigRW rw = new TextConfigRW( fName);
			rw.Drop();
		}
	}
}
