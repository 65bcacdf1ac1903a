/*
 * Writes one string as a line to a .txt file under the given folder, creating any missing folders,
 * and returns true once the writer closes.
 */
using System.IO;
using System.Text;
using UnityEngine;

public static class SaveText
{
    public static bool Save(string filename, string s_sentence, string _path)
    {
        if (!filename.ToLower().EndsWith(".txt")){
            filename += ".txt";
        }
        string filepath = Path.Combine(_path, filename);
        Debug.Log("SaveText.SaveText.0  filepath: " + filepath);
        Directory.CreateDirectory(Path.GetDirectoryName(filepath));
        // Encoding.Unicode writes UTF-16 little-endian with a byte-order mark, and FileMode.Create
        // replaces any existing file.
        var writer = new StreamWriter(new FileStream(filepath, FileMode.Create, FileAccess.Write), Encoding.Unicode);
        writer.WriteLine(s_sentence);
        writer.Close();

        return true;
    }
}
