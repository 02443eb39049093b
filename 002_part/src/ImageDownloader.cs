/*
 * Queues texture downloads and runs at most MAX_REQUEST of them at once. While fewer are in
 * flight, Update starts one Dequeue coroutine per frame. Each coroutine takes one queued url,
 * downloads it with UnityWebRequestTexture and passes the texture, or null on failure, to the
 * task's callback and to the shared OnDone or OnError handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;

public class ImageDownloader : MonoSingleton<ImageDownloader>
{
    public struct TaskInfo
    {
        public string url;
        public Action<Texture2D> callback;
    }

    const int MAX_REQUEST = 10;

    public Action<UnityWebRequest, string> OnError;
    public Action<UnityWebRequest, Texture2D> OnDone;


    public void GetOne(string url, Action<Texture2D> callback)
    {
        Enqueue(url, callback);
    }

    /// <summary>
    /// Pairs urls and callbacks by index; urls beyond the end of the callback list get a null
    /// callback.
    /// </summary>
    public void GetAll(List<string> urls, List<Action<Texture2D>> callbacks)
    {
        for (int i = 0; i < urls.Count; i++)
        {
            var url = urls[i];
            var cb = i < callbacks.Count ? callbacks[i] : null;
            Enqueue(url, cb);
        }
    }

    Queue<TaskInfo> mQueue = new Queue<TaskInfo>();

    void Enqueue(string url, Action<Texture2D> callback)
    {
        var task = new TaskInfo { url = url, callback = callback };
        mQueue.Enqueue(task);
    }

    /// <summary>
    /// Returns at once on an empty queue, so idle frames start a coroutine that does nothing.
    /// </summary>
    IEnumerator Dequeue()
    {
        if (mQueue.Count <= 0)
        {
            yield break;
        }

        var taskInfo = mQueue.Dequeue();
        Debug.Log("Start: " + taskInfo.url);
        using (var uwr = UnityWebRequestTexture.GetTexture(taskInfo.url))
        {
            // Incremented in the frame the coroutine starts, before its first yield, so the next
            // Update already counts this request.
            mCurrentCount++;
            yield return uwr.SendWebRequest();

            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.Log(uwr.error);
                if (taskInfo.callback != null)
                    taskInfo.callback(null);
                if (OnError != null)
                    OnError(uwr, uwr.error);
            }
            else
            {
                var texture = DownloadHandlerTexture.GetContent(uwr);

                if (taskInfo.callback != null)
                    taskInfo.callback(texture);

                if (OnDone != null)
                    OnDone(uwr, texture);
            }

            mCurrentCount--;
        }
    }

    int mCurrentCount;

    private void Update()
    {
        if (mCurrentCount < MAX_REQUEST)
        {
            StartCoroutine(Dequeue());
        }
    }
}
