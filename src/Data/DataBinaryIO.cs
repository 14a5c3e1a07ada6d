/*
 * Saves one object graph to a fixed file with BinaryFormatter and reads it back. The constructor
 * creates the folder if needed. Load returns the type's default when the file does not exist yet.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Obdevia.Games.My90s.Data {
	public class DataBinaryIO {
		BinaryFormatter _binaryFormatter;
		FileStream _fileStream;
		string _path;

		/// <summary>
		/// Only the folder is created here; the file itself first appears on Save.
		/// </summary>
		public DataBinaryIO(string folder, string fileName) {
			_binaryFormatter = new BinaryFormatter();
			if (!Directory.Exists(folder)) {
				Directory.CreateDirectory(folder);
			}
			_path = Path.Combine(folder, fileName);
		}

		public void Save(System.Object data) {
			// File.Create overwrites any earlier save, so each Save replaces the whole file.
			_fileStream = File.Create(_path);
			_binaryFormatter.Serialize(_fileStream, data);
			_fileStream.Close();
		}

		public T Load<T>() {
			if (File.Exists(_path)) {
				System.Object data;
				// The file is closed even when a corrupt or truncated file makes Deserialize throw.
				using (_fileStream = File.Open(_path, FileMode.Open)) {
					data = _binaryFormatter.Deserialize(_fileStream);
				}
				// The cast throws if the stored object is not a T.
				return (T)data;
			}
			return default(T);
		}
	}
}
