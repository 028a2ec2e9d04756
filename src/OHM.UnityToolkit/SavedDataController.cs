using System.IO;
using UnityEngine;

namespace OHM.UnityToolkit
{
	public abstract class SavedDataController<T> : MonoBehaviour where T : class, new()
	{
		private T savedData;

		public T SavedData
		{
			get
			{
				if (this.savedData == null)
				{
					this.savedData = Load();
				}
				return this.savedData;
			}
		}

		private static string FilePath
		{
			// The file is named after T, so renaming the data class orphans its saved file, and
			// controllers sharing one T share one file.
			get { return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json"); }
		}

		public void SaveData()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonUtility.ToJson(this.SavedData));
		}

		protected abstract void FillInitialData(T initialData);

		private T Load()
		{
			if (File.Exists(FilePath))
			{
				return JsonUtility.FromJson<T>(File.ReadAllText(FilePath));
			}

			// FillInitialData runs only when no file exists; data loaded from disk never passes
			// through it.
			T initialData = new T();
			FillInitialData(initialData);
			return initialData;
		}
	}
}
