using System;
using System.IO;

namespace Desktop
{
	/// <summary>
	/// File System Utils
	/// </summary>
	public class FSUtils
	{

		/// <summary>
		/// Basically forwards the call to System.Diagnostics.Process 
		/// </summary>
		/// <param name="fpath"></param>
		public static bool OpenTextFile( string fpath )
		{
			bool is_ok = true;
			try
			{
				// UseShellExecute makes the shell open fpath with its associated program.
				System.Diagnostics.Process.Start(
						new System.Diagnostics.ProcessStartInfo( fpath ) 
						{ UseShellExecute = true }
				);
			}
			catch( System.Exception )
			{
				// Any failure is reported to the user here and returned as false; nothing is
				// thrown.
				System.Windows.Forms.MessageBox.Show("An unexpected error occurred trying to open the file. If it didn't appear please try again.", Desktop.Properties.Resources.DialogTitle);
				is_ok = false;
			}
			return is_ok;
		}

		/// <summary>
		/// Moves the file at fromPath to a timestamped backup location; if that fails, tries to delete it.
		/// </summary>
		/// <param name="fromPath">the path of the file being removed</param>
		/// <returns>whether or not the move to the backup failed</returns>
		public static bool SafeBackupAndDelete( string fromPath )
		{	
			// build the timestamped backup name next to the original file
			string fileName = Path.GetFileNameWithoutExtension(fromPath);
			string directoryName = Path.GetDirectoryName( fromPath );
			string extension = Path.GetExtension( fromPath );
			DateTime now = DateTime.Now;
			// For C:\docs\a.pdf this gives C:\docs\a.<ticks>.pdf, next to the original.
			string newName = string.Format("{0}\\{1}.{2}{3}", directoryName, fileName, now.Ticks.ToString(), extension);

			bool moveFailed = false;
			
			// Move safely to backup
			try
			{
				File.Move( fromPath, newName );
			}
			catch( Exception )
			{
				moveFailed = true;
			}
			
			// If the move failed, try to delete the original file directly.
			if ( moveFailed )
			{
				try
				{
					File.Delete( fromPath );
				}
				catch( Exception ){}
			}

			// True means the move failed, whether or not the delete then worked; delete errors are
			// swallowed.
			return moveFailed;
		}
	}
}
