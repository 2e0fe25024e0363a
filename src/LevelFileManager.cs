/*
 * Manages level data stored as one JSON file per level, in a split folder per package, and
 * converts between that form and a single package file holding a JSON array of levels. The
 * single-level operations keep each level's num field equal to its file index. Reads go through
 * JsonFileSystem with a path rooted at "/split/" and no extension. Writes go to ".txt" files under
 * GetSplitRootFilepath. The split and merge entry points handle one package when given its name
 * and every package when given null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JsonFx.Json;
using Debug = UnityEngine.Debug;

public static class LevelFileManager
{
    public static Data.Level Load(string packageName, int index)
    {
        string filepath = string.Format("{0}{1}/{2}", GetSplitRootFilepathForJson(), packageName, index);
        string level_str = JsonFileSystem.Read(filepath);

        return JsonReader.Deserialize<Data.Level>(level_str);
    }

    /// <summary>
    /// With type "insert", every level from index to the end is first moved up one slot and the new
    /// level then overwrites index. Any other type simply overwrites the file at index.
    /// </summary>
    public static void Save(string packageName, int index, Data.Level level, string type)
    {
        string level_str = JsonWriter.Serialize(level);
        string filepath = string.Format("{0}{1}/{2}.txt", GetSplitRootFilepath(), packageName, index);
        // Creates the package folder so that saving the first level of a new package succeeds.
        Directory.CreateDirectory(Path.GetDirectoryName(filepath));

        if(type == "insert")
        {
            //레벨 삽입
            for (int i = GetLevelLength(packageName) - 1; i >= index; i--)
                ShiftFile(packageName, i);
        }

        File.WriteAllText(filepath, level_str);
    }

    /// <summary>
    /// Copies the level at index to index+offset and adds offset to its num. The source file is
    /// left in place, so the caller must overwrite it afterwards.
    /// </summary>
    private static void ShiftFile(string packageName, int index, int offset = 1)
    {
        string origin_filepath = string.Format("{0}{1}/{2}", GetSplitRootFilepathForJson(), packageName, index);
        string origin_level_str = JsonFileSystem.Read(origin_filepath);

        Data.Level origin_level = JsonReader.Deserialize<Data.Level>(origin_level_str);
        origin_level.num += offset;

        origin_level_str = JsonWriter.Serialize(origin_level);
        string filepath = string.Format("{0}{1}/{2}.txt", GetSplitRootFilepath(), packageName, index + offset);
        File.WriteAllText(filepath, origin_level_str);
    }

    /// <summary>
    /// Swaps two levels. Both files are read before either is written, so the second read still
    /// sees the original content. Each level's num is set to its new index.
    /// </summary>
    public static void ChangeLevel(string packageName, int index1, int index2)
    {
        string origin_filepath1 = string.Format("{0}{1}/{2}", GetSplitRootFilepathForJson(), packageName, index1);
        string origin_level_str1 = JsonFileSystem.Read(origin_filepath1);

        Data.Level origin_level1 = JsonReader.Deserialize<Data.Level>(origin_level_str1);
        origin_level1.num = index2;

        origin_level_str1 = JsonWriter.Serialize(origin_level1);

        string origin_filepath2 = string.Format("{0}{1}/{2}", GetSplitRootFilepathForJson(), packageName, index2);
        string origin_level_str2 = JsonFileSystem.Read(origin_filepath2);

        Data.Level origin_level2 = JsonReader.Deserialize<Data.Level>(origin_level_str2);
        origin_level2.num = index1;

        origin_level_str2 = JsonWriter.Serialize(origin_level2);

        string filepath1 = string.Format("{0}{1}/{2}.txt", GetSplitRootFilepath(), packageName, index2);
        File.WriteAllText(filepath1, origin_level_str1);
        
        string filepath2 = string.Format("{0}{1}/{2}.txt", GetSplitRootFilepath(), packageName, index1);
        File.WriteAllText(filepath2, origin_level_str2);

        Debug.Log(index1 + "-index file changed to " + filepath1);
        Debug.Log(index2 + "-index file changed to " + filepath2);
    }

    /// <summary>
    /// level_length is counted before anything is deleted. Each later level is then moved down one
    /// slot with its num rewritten, and the duplicate last file is removed. For example, deleting 1
    /// of 5 writes 1←2, 2←3 and 3←4, then deletes 4.
    /// </summary>
    public static void DeleteLevel(string packageName, int index)
    {
        string filepath = string.Format("{0}{1}/{2}.txt", GetSplitRootFilepath(), packageName, index);
        int level_length = GetLevelLength(packageName);

        // If the delete throws an IOException, the method stops without shifting anything. A
        // missing file counts as a success.
        if (DeleteFile(filepath) == false)
            return;

        for(int i = index;i < level_length - 1;i++)
        {
            string new_filepath = string.Format("{0}{1}/{2}.txt", GetSplitRootFilepath(), packageName, i);
            
            string origin_filepath = string.Format("{0}{1}/{2}", GetSplitRootFilepathForJson(), packageName, i + 1);
            string origin_level_str = JsonFileSystem.Read(origin_filepath);

            Data.Level origin_level = JsonReader.Deserialize<Data.Level>(origin_level_str);

            origin_level.num = i;
            string level_str = JsonWriter.Serialize(origin_level);
            File.WriteAllText(new_filepath, level_str);

            Debug.Log("renamed to " + new_filepath);
        }

        filepath = string.Format("{0}{1}/{2}.txt", GetSplitRootFilepath(), packageName, level_length - 1);

        if (DeleteFile(filepath) == false)
            return;
    }

    /// <summary>
    /// Passing null splits every package, using the number of package files found in the text
    /// folder as the count.
    /// </summary>
    public static void SplitPackage2Level(string packageName)
    {
        if(packageName != null)
        {
            int package_index = GetPackageIndexFromPackageName(packageName);
            SplitPackage2Level(package_index);
        }
        else
        {
            int package_length = GetMergedPackageFileLength();

            for (int i = 0; i < package_length; i++)
                SplitPackage2Level(i);
        }
    }

    /// <summary>
    /// Passing null merges every package, using the number of folders under the split root as the
    /// count.
    /// </summary>
    public static void MergeLevel2Package(string packageName)
    {
        if(packageName != null)
        {
            int package_index = GetPackageIndexFromPackageName(packageName);
            MergeLevel2Package(package_index);
        }
        else
        {
            int package_folder_length = GetSplitPackageFolderLength();

            for (int i = 0; i < package_folder_length; i++)
                MergeLevel2Package(i);
        }
    }


    /// <summary>
    /// The count doubles as the next free index. It matches the indices only while the files are
    /// numbered 0..n-1 with no gaps.
    /// </summary>
    public static int GetLevelLength(string packageName)
    {
        string foldername = GetSplitRootFilepath() + packageName;
        if (!Directory.Exists(foldername)) return 0;
        string[] files = Directory.GetFiles(foldername, "*.txt");

        return files.Length;
    }

    /// <summary>
    /// Returns true when the file is absent or is deleted, and false only when File.Delete throws
    /// an IOException.
    /// </summary>
    private static bool DeleteFile(string filepath)
    {
        if (File.Exists(filepath))
        {
            // Remove the file. 
            try
            {
                Debug.Log(filepath);
                File.Delete(filepath);
            }

            catch (IOException e)
            {
                Debug.Log(e.Message);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// index is zero-based, while folder and file names are one-based. For example, index 0 reads
    /// episode1_package.txt and writes into the split folder episode1.
    /// </summary>
    private static void SplitPackage2Level(int index)
    {
        Debug.Log("레벨 나누기 >>>> " + (index + 1) + "번 패키지");

        string filepath = GetPackageFilepath(index);
        if (filepath == null)
        {
            Debug.Log("Can't find package " + (index + 1));
            return;
        }

        StreamReader reader = new StreamReader(filepath);

        string json_level_package = reader.ReadToEnd();
        reader.Close();

        //deserialize
        List<Data.Level> levels = new List<Data.Level>(JsonReader.Deserialize<Data.Level[]>(json_level_package));

        string folderpath = string.Format("{0}episode{1}", GetSplitRootFilepath(), index + 1);

        if (Directory.Exists(folderpath) == false)
            Directory.CreateDirectory(folderpath);

        for (int i = 0; i < levels.Count; i++)
        {
            string serialized_level = JsonWriter.Serialize(levels[i]);

            // Files are named by array position, which is the numbering the other methods rely on.
            string levelFilepath = string.Format("{0}/{1}.txt", folderpath, i);
            StreamWriter w = new StreamWriter(levelFilepath);
            w.Write(serialized_level);
            w.Close();

            Debug.Log(levelFilepath + " 생성완료");
        }
    }

    /// <summary>
    /// The array is sized by the file count, and each level is placed at the slot parsed from its
    /// file name. Names must therefore run from 0 to n-1. A file whose name does not parse as an
    /// integer leaves its slot null.
    /// </summary>
    private static void MergeLevel2Package(int index)
    {
        Debug.Log("레벨 합치기 >>>> " + (index + 1) + "번 패키지");

        string folderpath = string.Format("{0}episode{1}", GetSplitRootFilepath(), index + 1);
        string[] files = Directory.GetFiles(folderpath, "*.txt");

        Data.Level[] levels = new Data.Level[files.Length];
        foreach (string file in files)
        {
            int num;
            string filename = Path.GetFileName(file);
            filename = filename.Substring(0, filename.IndexOf(".txt"));

            if (int.TryParse(filename, out num))
            {
                StreamReader reader = new StreamReader(file);
                string level_str = reader.ReadToEnd();
                reader.Close();

                levels[num] = JsonReader.Deserialize<Data.Level>(level_str);
            }
        }

        string json_level_package = JsonWriter.Serialize(levels);
        string filepath = GetPackageFilepath(index);

        // When no package file exists, a new capitalized "Episode" file is created.
        if (filepath == null)
            filepath = string.Format("Assets/Data/text/{0}/Episode{1}_package.txt", DataContainer<Data.Root>.GetPostfix(), index + 1);

        StreamWriter writer = new StreamWriter(filepath);
        writer.Write(json_level_package);
        writer.Close();
    }

    private static string GetSplitRootFilepath()
    {
        // With postfix "x" this returns "Assets/Data/text/x/split/". With an empty postfix it
        // returns "Assets/Data/text/" with no split subfolder.
        string postfix = string.Empty;
        if (!string.IsNullOrEmpty(DataContainer<Data.Root>.GetPostfix()))
            postfix = DataContainer<Data.Root>.GetPostfix() + "/split/";

        return "Assets/Data/text/" + postfix;
    }

    private static string GetSplitRootFilepathForJson()
    {
        return "/split/";
    }

    /// <summary>
    /// Tries the lowercase "episode" name first and then the capitalized one, and returns null if
    /// neither file exists.
    /// </summary>
    private static string GetPackageFilepath(int index)
    {
        string folderpath = "Assets/Data/text/" + DataContainer<Data.Root>.GetPostfix();

        string filepath = string.Format("{0}/episode{1}_package.txt", folderpath, index + 1);
        if (File.Exists(filepath) == true)
            return filepath;

        filepath = string.Format("{0}/Episode{1}_package.txt", folderpath, index + 1);
        if (File.Exists(filepath) == true)
            return filepath;

        return null;
    }

    private static int GetMergedPackageFileLength()
    {
        string folderpath = "Assets/Data/text/" + DataContainer<Data.Root>.GetPostfix();
        string[] files = Directory.GetFiles(folderpath);

        int count = 0;
        foreach (string file in files)
        {
            // Counts every file whose path contains either spelling, so any such file in the
            // folder adds to the package count.
            if (file.Contains("Episode") || file.Contains("episode"))
                ++count;
        }
        return count;
    }

    private static int GetSplitPackageFolderLength()
    {
        string folderpath = GetSplitRootFilepath();
        string[] files = Directory.GetDirectories(folderpath);

        return files.Length;
    }

    private static int GetPackageIndexFromPackageName(string packageName)
    {
        // "episode3" yields "3", which gives index 2. If the text does not parse, num stays 0 and
        // the result is -1.
        string numberText = packageName.Substring("episode".Length);
        int num;
        int.TryParse(numberText, out num);

        return num - 1;
    }
}
