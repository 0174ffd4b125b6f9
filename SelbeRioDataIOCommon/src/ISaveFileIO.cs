/*
 * Contract for reading, writing and checking save files by folder and file name, with a
 * write-completion event carrying a success flag.
 */
namespace SelbeRio.Data.IO.Common
{
	public interface ISaveFileIO
	{
		public delegate void FileWriteHandler(bool success);

		event FileWriteHandler FileWriteCompelte;
		
		string ReadFile(string folderName, string fileName, bool encrypted);

		void WriteFile(string folderName, string fileName, string data, bool encrypted);

		bool SaveFileExists(string folderName, string fileName);
	}
}
