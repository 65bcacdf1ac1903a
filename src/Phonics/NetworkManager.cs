/*
 * Routes command requests either to an HTTP POST or to a local file read, and hands each raw JSON
 * reply to CmdMngr.instance.OnReceiveMessage. SendToMessage picks the path from CmdMngr based on
 * the command and on the DataMgr.Config online and real-service flags, then returns it. Network
 * sends run as coroutines that show a loading image, use a timeout, and retry after a fixed delay.
 * When the retries run out, a packed "E804" error reply is delivered instead of a server reply.
 * Local reads go through ResourceSave.ReadFileFromExternal and deliver through the same
 * RequestDone path.
 */
using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;
using System.Security;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using RestSharp;

namespace Phonics
{
    public class NetworkManager : MonoBehaviour
    {

        private static NetworkManager _instance;

        /// <summary>
        /// Lazy singleton: it first looks for a NetworkManager already in the scene, and only if
        /// there is none does it create a container object and add the component. AddComponent runs
        /// Awake before returning, so isReady and DontDestroyOnLoad are already set when Create is
        /// called.
        /// </summary>
        public static NetworkManager instance
        {
            get
            {
                if (_instance  == null)
                {
                    UnityEngine.Debug.Log("NetworkManager.instance.get a.0.0.0.0  _instance: " + _instance + "  is null: " + (_instance == null));


                    _instance = (NetworkManager)FindObjectOfType(typeof(NetworkManager));

                    if (_instance == null)
                    {
                        GameObject t_container = new GameObject();
                        t_container.name = "NetworkManagerContainer";

                        UnityEngine.Debug.Log("NetworkManager.instance.get a.2  _instance: " + _instance + "");

                        _instance = t_container.AddComponent(typeof(NetworkManager)) as NetworkManager;
                        _instance.Create();
                        UnityEngine.Debug.Log("NetworkManager.instance.get  a.3  _instance: " + _instance + "  ! is false: " + (_instance != null));
                    }
                }

                return _instance;
            }
        }

       

        void Awake()
        {
            if (instance == null)
            {
                UnityEngine.Debug.Log("NetworkManager.Awake.a.2  instance is null    try instance: " + instance + "");
            }

            isReady = true;
            // Passing the component keeps its root GameObject alive across scene loads.
            UnityEngine.Object.DontDestroyOnLoad(this);
        }

        private void Create()
        {
        }

        /// <summary>
        /// The retry state is static, so it is shared by every request coroutine.
        /// </summary>
        static CmdSndObj autoRetryTarNtwrkObj;
        /// <summary>
        /// Counts consecutive failed sends; it is reset to 0 on a success or when the retries are
        /// given up.
        /// </summary>
        static int autoRetryTarNtwrkCnt = 0;
        /// <summary>
        /// Seconds to wait before resending after a failed request.
        /// </summary>
        const float autoRetryTarNtwrkElapse = 3f;

        /// <summary>
        /// Applied to UnityWebRequest.timeout, which is measured in seconds.
        /// </summary>
        const int WAIT_TIMEOUT = 10;

        public bool isReady = false;

        private bool isMasterconfigRetryDone = false;

        //  s_retryCnt는 실서버시 request 실패시 재전송 횟수
        public string SendToMessage(string s_cmdNm, string s_data, int s_retryCnt = 2)
        {

            
            UnityEngine.Debug.Log("NetworkManager.SendToMessage.0  s_cmdNm: " + s_cmdNm + "  s_data: " + s_data);

            // This path is also the return value, so callers get the path that was actually used.
            string t_path = "";

            // Command "010102" is handled before the general online branch: online it uses
            // GetNetworkRealAPIPath, and offline it reads a local file.
            if (s_cmdNm.Equals("010102"))
            {
                if (DataMgr.Config.IsOnline)
                {
                    t_path = CmdMngr.instance.GetNetworkRealAPIPath("010102");
                    SendToNetworkMessage(t_path, s_data, s_retryCnt);
                }
                else
                {
                    t_path = CmdMngr.instance.GetAPIPath("010102");
                    SendToLocalMessage(t_path);
                }
            }
            else if (s_cmdNm.Equals(CmdMngr.REGIST_ERRORREPORT))
            {
                // Error reports always go over the network whatever IsOnline says, and they are
                // sent only when GetLogPath returns a non-empty path.
                t_path = CmdMngr.instance.GetLogPath();

                UnityEngine.Debug.Log("NetworkManager.SendToMessage.REGIST_ERRORREPORT.1  isOnline: " + DataMgr.Config.IsOnline + "   t_path: " + t_path + "  s_cmdNm: " + s_cmdNm);
                if (!t_path.Equals(""))
                {
                    SendToNetworkMessage(t_path, s_data, s_retryCnt);
                }

            }
            else if (DataMgr.Config.IsOnline)
            {
                // In both online branches the message is posted. Only the non-real-service branch
                // applies the book_seq path rewrite.
                if (DataMgr.Config.IsRealService)
                {
                    t_path = CmdMngr.instance.GetAPIPath(s_cmdNm);
                    SendToNetworkMessage(t_path, s_data, s_retryCnt);
                }
                else
                {
                    t_path = CmdMngr.instance.GetAPIPath(s_cmdNm);

                    // 생성자 도서 질의 예외처리
                    if (s_cmdNm.Equals("020204") || s_cmdNm.Equals("020203"))
                    {
                        Req_MYBOOK_UNITLIST t_instanceReq = JsonConvert.DeserializeObject<Req_MYBOOK_UNITLIST>(s_data);
                        // Drops the last four characters and appends "_" + book_seq + ".txt". For
                        // example, "a/b.txt" with book_seq 12 becomes "a/b" + "_12.txt". A path
                        // shorter than four characters makes Substring throw.
                        t_path = t_path.Substring(0, t_path.Length - 4) + "_" + t_instanceReq.body.book_seq.ToString() + ".txt";

                        UnityEngine.Debug.Log("NetworkManager.SendToMessage.INIT_MYBOOK_UNITLIST.2.0.1  t_path: " + t_path + "  s_cmdNm: " + s_cmdNm + "  seq: " + t_instanceReq.body.book_seq.ToString());
                    }

                    SendToNetworkMessage(t_path, s_data, s_retryCnt);
                }
            }
            else
            {
                t_path = CmdMngr.instance.GetAPIPath(s_cmdNm);

                // 생성자 도서 질의 예외처리
                if (s_cmdNm.Equals("020204") || s_cmdNm.Equals("020203"))
                {
                    Req_MYBOOK_UNITLIST t_instanceReq = JsonConvert.DeserializeObject<Req_MYBOOK_UNITLIST>(s_data);
                    t_path = t_path.Substring(0, t_path.Length - 4) + "_" + t_instanceReq.body.book_seq.ToString() + ".txt";

                    UnityEngine.Debug.Log("NetworkManager.SendToMessage.INIT_MYBOOK_UNITLIST.3.0.1  t_path: " + t_path + "  s_cmdNm: " + s_cmdNm + "  seq: " + t_instanceReq.body.book_seq.ToString());
                }

                UnityEngine.Debug.Log("NetworkManager.SendToMessage.5.1  t_path: " + t_path);
                // Goes through the static instance rather than this component, and ends up in the
                // same ReadLocalFile coroutine.
                NetworkManager.instance.SendToLocalMessage(t_path);
            }
            return t_path;
        }



        void SendToNetworkMessage(string s_path, string s_data, int s_retryCnt)
        {
            UnityEngine.Debug.Log("NetworkManager.SendToNetworkMessage.0.1.1  s_path: " + s_path + "  s_data: " + s_data);


            StartCoroutine(WaitForMessageRequest(s_path, s_data, s_retryCnt));
        }

        IEnumerator WaitForMessageRequest(string s_path, string s_data, int s_retryCnt)
        {
            UnityEngine.Debug.Log("NetworkManager.WaitForMessageRequest.0  s_path: " + s_path);

            // The body is encoded as UTF-8 and sent raw with a JSON content type.
            var dataBytes = System.Text.Encoding.UTF8.GetBytes(s_data);

            using (UnityWebRequest req = new UnityWebRequest(s_path))
            {
                req.method = UnityWebRequest.kHttpVerbPOST;
                req.uploadHandler = new UploadHandlerRaw(dataBytes);
                req.uploadHandler.contentType = "application/json";
                req.downloadHandler = new DownloadHandlerBuffer();
                req.timeout = WAIT_TIMEOUT;

                // The loading image is shown for each attempt, including every retry.
                LoadingImage.Instance.OnLoadingImage();
                yield return req.SendWebRequest();
                LoadingImage.Instance.OffLoadingImage();

                if (req.result == UnityWebRequest.Result.Success)
                {
                    try
                    {
                        // A success clears the shared failure count, so a later request starts
                        // with its full retry budget.
                        autoRetryTarNtwrkCnt = 0;

                        byte[] result = req.downloadHandler.data;
                        string jsonResult = System.Text.Encoding.UTF8.GetString(result);

                        UnityEngine.Debug.Log("NetworkManager.WaitForMessageRequest.2  jsonResult: " + jsonResult);

                        // If decoding or the CmdMngr handling inside RequestDone throws, the catch
                        // below turns that into the E804 error reply.
                        RequestDone(jsonResult);
                    }
                    catch (Exception)
                    {
                        // The nested initializer sets err_code on the head object that MsgRcvPack
                        // already holds; it does not create a new head.
                        string t_jsonResult = JsonConvert.SerializeObject(new MsgRcvPack{head = { err_code = "E804" }});
                        CmdMngr.instance.OnReceiveMessage(t_jsonResult);
                    }
                }
                else
                {
                    // With the default s_retryCnt of 2, the first failure makes the count 1, which
                    // is below 2, so it waits 3 seconds and resends. The second failure makes the
                    // count 2, so it gives up, resets the count and delivers E804. That is two
                    // attempts in total.
                    autoRetryTarNtwrkCnt++;
                    UnityEngine.Debug.Log("NetworkManager.WaitForRequest.2  autoRetryTarNtwrkCnt: " + autoRetryTarNtwrkCnt + "  req.result: " + req.result + "  s_data: " + s_data);


                    if (autoRetryTarNtwrkCnt < s_retryCnt)
                    {
                        //   3초 대기후에 SendToNetworkMessage 다시 호출
                        yield return new WaitForSeconds(autoRetryTarNtwrkElapse);

                        // The resend starts a new coroutine; this one then leaves the using block,
                        // which disposes the failed request.
                        SendToNetworkMessage(s_path, s_data, s_retryCnt);
                    }
                    else
                    {
                        autoRetryTarNtwrkCnt = 0;
                        string t_jsonResult = JsonConvert.SerializeObject(new MsgRcvPack{head = { err_code = "E804" }});
                        CmdMngr.instance.OnReceiveMessage(t_jsonResult);
                    }
                }
            }

            yield return null;
        }


        void RestClientRequest(string s_path, string s_data)
        {

            UnityEngine.Debug.Log("NetworkManager.RequestAndResponse.0  s_path: " + s_path);


            var watch = System.Diagnostics.Stopwatch.StartNew();

            var client = new RestSharp.RestClient(s_path);
            client.Timeout = -1;

            string t_cmdJson = JsonConvert.SerializeObject(s_data);
            var request = new RestSharp.RestRequest(RestSharp.Method.POST);
            request.AddJsonBody(t_cmdJson);

            IRestResponse response = client.Execute(request);
            Console.WriteLine(response.Content);

            watch.Stop();
            UnityEngine.Debug.Log("NetworkManager.RequestAndResponse.1  response.Content: " + response.Content);
            CmdMngr.instance.OnReceiveMessage(response.Content);
        }



        /// <summary>
        /// Runs the request's own Send coroutine. The finish callback clears the stored handle, and
        /// a new call overwrites the handle without stopping an earlier request.
        /// </summary>
        public void SendAPIReq(APIReq req)
        {
            _corAPIRequest = StartCoroutine(req.Send(() => { _corAPIRequest = null; }));
        }

        public void SendToLocalMessage(string s_path)
        {
            StartCoroutine(ReadLocalFile(s_path));
        }

        /// <summary>
        /// When the file cannot be read, no reply reaches CmdMngr at all, so callers get no error
        /// message for this case.
        /// </summary>
        IEnumerator ReadLocalFile(string s_filename)
        {
            UnityEngine.Debug.Log("NetworkManager.ReadLocalFile.0  s_filename: " + s_filename);
            byte[] fileBytes = null;

            fileBytes = ResourceSave.ReadFileFromExternal(s_filename);

            if (fileBytes != null)
            {
                string t_str = System.Text.Encoding.UTF8.GetString(fileBytes);

                UnityEngine.Debug.Log("NetworkManager.ReadLocalFile.3  t_str: " + t_str);

                // Yielding a non-null object that Unity does not recognise delays RequestDone by
                // one frame.
                yield return t_str;

                RequestDone(t_str);
            }
            else
            {
                yield return null;
            }
        }
        /// <summary>
        /// Every successful network or local reply reaches CmdMngr through this method.
        /// </summary>
        void RequestDone(string t_str)
        {
            CmdMngr.instance.OnReceiveMessage(t_str);
        }

        private Coroutine _corAPIRequest;
    }



    /// <summary>
    /// Send is a coroutine that implementations finish by calling onFinished, which NetworkManager
    /// uses to clear its stored handle. onResult passes the request together with its response.
    /// </summary>
    public abstract class APIReq
    {
        public abstract System.Collections.IEnumerator Send(System.Action onFinished);
        public System.Action<APIReq, APIRes> onResult = null;
    }

    public abstract class APIRes
    {
        public string errorMsg = string.Empty;
        /// <summary>
        /// Success means errorMsg is still empty; any non-empty text marks a failure.
        /// </summary>
        public virtual bool IsSuccess() { return string.IsNullOrEmpty(errorMsg); }
        public virtual string GetErrorMessage() { return errorMsg; }
    }

    public class AIRecognizeVoiceRes : APIRes
    {
        public string word = string.Empty;
        public string key = string.Empty;
        public double time;
        public double rtf;
        public AI.AI_ScoreInfo score;
        public List<List<string>> phoneme_seqs;
        public List<string> ref_seq;
        public List<AI.AI_Transcript> transcripts;
    }
}
