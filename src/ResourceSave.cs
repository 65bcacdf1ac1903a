/*
 * Saves downloaded or generated data to disk and answers simple file queries by passing them to
 * Util.CstmFileUtil. Every write overload turns its input into bytes and ends in the two-argument
 * WriteFileFromBytes. That method splits the full path at its last slash into a directory and a
 * file name and reports the outcome through an optional callback. DeCompress, separately, makes a
 * readable copy of a texture by rendering it through a temporary render texture.
 */
using Newtonsoft.Json;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class ResourceSave
{
	public static int MINIMUM_FILE_SIZE = 1500;

    public static void FileDownload(string _savePath, string _name, string _form, WWW _www, System.Action<bool> onFinished = null){
        // Goes through the logging overload, which joins path, name and extension.
        WriteFileFromBytes(_savePath, _name, _form, _www.bytes, onFinished);
    }

    public static void FileDownload(string _saveFullPath, WWW _www, System.Action<bool> onFinished){
        WriteFileFromBytes(_saveFullPath, _www.bytes, onFinished);
    }

    /// <summary>
    /// 파일 다운로드
    /// </summary>
    public static void FileDownload(string _saveFullPath, UnityWebRequest _www, System.Action<bool> onFinished = null){
        WriteFileFromBytes(_saveFullPath, _www.downloadHandler.data, onFinished);
    }

    /// <summary>
    /// 파일 쓰기
    /// </summary>
    public static void WriteFileFromString(string _savePath, string _name, string _form, string _data, System.Action<bool> onFinished = null)
    {
        byte[] byteData = Encoding.UTF8.GetBytes(_data);

        // An empty extension saves the bare name with no trailing dot, while a non-empty one adds
        // a dot, so ("dir/", "a", "json") becomes "dir/a.json".
        if (_form != "")
            WriteFileFromBytes(_savePath + _name + "." + _form, byteData, onFinished);
        else
            WriteFileFromBytes(_savePath + _name, byteData, onFinished);
    }

    public static void WriteFileFromString(string _saveFullPath, string _data, System.Action<bool> onFinished){
        byte[] byteData = Encoding.UTF8.GetBytes(_data);
        WriteFileFromBytes(_saveFullPath, byteData, onFinished);
    }

    /// <summary>
    /// 파일 쓰기
    /// </summary>
    private static void WriteFileFromBytes(string _savePath, string _name, string _form, byte[] _bytes, System.Action<bool> onFinished)
    {
        Debug.Log("ResourceSave.WriteFileFromBytes.0  _savePath: " + _savePath + "  _name: " + _name + "  _form: " + _form);

        if (_form != "")
            WriteFileFromBytes(_savePath + _name + "." + _form, _bytes, onFinished);
        else
            WriteFileFromBytes(_savePath + _name, _bytes, onFinished);
    }

    private static void WriteFileFromBytes(string _saveFullPath, byte[] _bytes, System.Action<bool> onFinished){
        Debug.Log("ResourceSave.WriteFileFromBytes.0  _saveFullPath: " + _saveFullPath + "  _bytes.Length: " + _bytes.Length);

        // For "data/img/a.png" the last slash is at index 8, giving directory "data/img/" and file
        // "a.png"; a path with no slash gives an empty directory and the whole path as the file
        // name.
        int a_len = _saveFullPath.LastIndexOf("/");
        string s_dir = _saveFullPath.Substring(0, a_len + 1);
        string s_filename = _saveFullPath.Substring(a_len + 1, _saveFullPath.Length - (a_len + 1));
		
        // Any exception thrown by the write is logged and turned into a false callback instead of
        // propagating.
        try{
			Util.CstmFileUtil.WriteFileFromBytes(s_dir, s_filename, _bytes);
        }
        catch (System.Exception e){
			string.Concat("패치 할 파일들이 없습니다. : ", _saveFullPath);
			Debug.LogException(e);
            if (onFinished != null)
                onFinished(false);

			return;
        }

        // The callback is optional, and true means the write returned without throwing.
        if (onFinished != null)
            onFinished(true);
    }
	
	/// <summary>
	/// 파일 읽기
	/// </summary>
	public static byte[] ReadFileFromExternal(string _fullPathName)
	{
        int a_len = _fullPathName.LastIndexOf("/");
        string s_dir = _fullPathName.Substring(0, a_len + 1);
        string s_filename = _fullPathName.Substring(a_len + 1, _fullPathName.Length - (a_len + 1));
		
		return Util.CstmFileUtil.ReadFileFromExternal(s_dir, s_filename);
	}

    /// <summary>
    /// Compress 된 이미지 Texture 복원 
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static Texture2D DeCompress(Texture2D source)
    {
        // Blitting into a temporary render texture lets the pixels be read back even when the
        // source texture is compressed or not readable.
        RenderTexture renderTex = RenderTexture.GetTemporary(
                    source.width,
                    source.height,
                    0,
                    RenderTextureFormat.Default,
                    RenderTextureReadWrite.Linear);

        Graphics.Blit(source, renderTex);
        RenderTexture previous = RenderTexture.active;
        // ReadPixels copies from whichever render texture is active, so the temporary one is
        // activated, then the previous target is restored before the release.
        RenderTexture.active = renderTex;
        Texture2D readableText = new Texture2D(source.width, source.height);
        readableText.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
        readableText.Apply();
        RenderTexture.active = previous;
        RenderTexture.ReleaseTemporary(renderTex);
        return readableText;
    }

    public static void CreateLocalDirectory(string s_savePath){
		Util.CstmFileUtil.CreateLocalDirectory(s_savePath);
    }

    public static bool IsExistDirectory(string _saveFullPath){
		return Util.CstmFileUtil.IsExistDirectory(_saveFullPath);
    }

    public static bool IsExist(string _path, string _name, string _form){
        // Always inserts a dot, unlike the write overloads, which drop it for an empty extension.
        return IsExist(_path + _name + "." + _form);
    }

    public static bool IsExist(string _filepath){
		return Util.CstmFileUtil.IsExist(_filepath);
    }
}
