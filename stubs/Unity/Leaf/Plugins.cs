// Stand-in for the asset-store plugins the game calls: DOTween Pro's DOTweenAnimation, Vuplex WebView's Web, ChartAndGraph's GraphChart and the lzip zip plugin (headless).
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening.Core
{
    /// <summary>DOTween Pro's base of animation components: the events a tween raises.</summary>
    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        public float duration = 1f;
        public UnityEvent onComplete = new UnityEvent();
        public UnityEvent onRewind = new UnityEvent();
    }
}

namespace DG.Tweening
{
    /// <summary>
    /// A tween that moves nothing but keeps its timing: its position runs between 0 and duration
    /// with scaled game time. onComplete fires when playing forward reaches the end, onRewind when
    /// playing backwards reaches the start and on DORewind. It does not play by itself.
    /// </summary>
    public class DOTweenAnimation : DG.Tweening.Core.ABSAnimationComponent
    {
        float position;
        bool isPlaying;
        bool isForward = true;

        public void DOPlay() { isPlaying = true; }
        public void DOPlayForward() { isForward = true; isPlaying = true; }
        public void DOPlayBackwards() { isForward = false; isPlaying = true; }

        public void DORestart()
        {
            position = 0f;
            isForward = true;
            isPlaying = true;
        }

        public void DORewind()
        {
            position = 0f;
            isPlaying = false;
            onRewind.Invoke();
        }

        void Update()
        {
            if (!isPlaying) return;
            if (isForward)
            {
                position += Time.deltaTime;
                if (position < duration) return;
                position = duration;
                isPlaying = false;
                onComplete.Invoke();
            }
            else
            {
                position -= Time.deltaTime;
                if (position > 0f) return;
                position = 0f;
                isPlaying = false;
                onRewind.Invoke();
            }
        }
    }
}

namespace Vuplex.WebView
{
    public static class Web
    {
        /// <summary>There is no web view here; the setting is only logged.</summary>
        public static void SetAutoplayEnabled(bool enabled) { Debug.Log("Web.SetAutoplayEnabled  enabled: " + enabled); }
    }
}

namespace ChartAndGraph
{
    public struct DoubleVector2
    {
        public double x;
        public double y;

        public DoubleVector2(double x, double y) { this.x = x; this.y = y; }
    }

    /// <summary>Draws nothing; keeps each category's points so they can be looked at.</summary>
    public class GraphData
    {
        readonly Dictionary<string, List<DoubleVector2>> curves = new Dictionary<string, List<DoubleVector2>>();

        List<DoubleVector2> Curve(string s_category)
        {
            List<DoubleVector2> t_pts;
            if (!curves.TryGetValue(s_category, out t_pts)) curves[s_category] = t_pts = new List<DoubleVector2>();
            return t_pts;
        }

        public void StartBatch() { }
        public void EndBatch() { }
        public void ClearAndMakeBezierCurve(string category) { Curve(category).Clear(); }
        public void SetCurveInitialPoint(string category, double x, double y) { Curve(category).Clear(); Curve(category).Add(new DoubleVector2(x, y)); }
        public void AddLinearCurveToCategory(string category, DoubleVector2 point) { Curve(category).Add(point); }
        public void MakeCurveCategorySmooth(string category, float strength) { }
    }

    public class GraphChart : MonoBehaviour
    {
        readonly GraphData data = new GraphData();

        public GraphData DataSource { get { return data; } }
    }
}

#pragma warning disable CS8981 // the plugin's class name is lower case
/// <summary>The lzip native zip plugin, handed to System.IO.Compression.</summary>
public static class lzip
{
    /// <summary>Zips the folder's contents into zipArchive (replacing it); 1 on success, -1 on failure.</summary>
    public static int compressDir(string sourceDir, int levelOfCompression, string zipArchive)
    {
        try
        {
            if (File.Exists(zipArchive)) File.Delete(zipArchive);
            CompressionLevel t_level = levelOfCompression <= 0 ? CompressionLevel.NoCompression : (levelOfCompression < 5 ? CompressionLevel.Fastest : CompressionLevel.Optimal);
            ZipFile.CreateFromDirectory(sourceDir, zipArchive, t_level, false);
            return 1;
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("lzip.compressDir failed: " + e.Message);
            return -1;
        }
    }
}
#pragma warning restore CS8981
