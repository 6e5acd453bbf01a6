/*
 * Two helpers for UI scenes: a component whose three serialized UnityEvents are fired by
 * parameterless methods, and static tools that attach pointer-down callbacks through EventTrigger
 * and choose which video player in a list is shown and playing. The trigger helpers reuse an
 * EventTrigger already on the object or add one, then append a new PointerDown entry on every
 * call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Video;
using UnityEngine.UI;

public class AnimationEvent : MonoBehaviour
{
    [SerializeField]
    private UnityEvent event_0;
    [SerializeField]
    private UnityEvent event_1;
    [SerializeField]
    private UnityEvent event_2;
    /// <summary>
    /// 呼叫編號0的事件
    /// </summary>
    public void InvokeFirstEvent()
    {
        event_0.Invoke();
    }
    /// <summary>
    /// 呼叫編號1的事件
    /// </summary>
    public void InvokeSecondEvent()
    {
        event_1.Invoke();
    }
    /// <summary>
    /// 呼叫編號2的事件
    /// </summary>
    public void InvokeThirdEvent()
    {
        event_2.Invoke();
    }
    /// <summary>
    /// 刪除自己
    /// </summary>
    public void DestroySelf()
    {
        Destroy(gameObject);
    }
}

public static class TriggerTools
{
    /// <summary>
    /// 快速綁定事件系統
    /// </summary>
    /// <param name="target">作用對象</param>
    /// <param name="action">行為</param>
    public static void EventTool(GameObject target, UnityAction<BaseEventData> action)
    {
        EventTrigger trigger = target.GetComponent<EventTrigger>();

        if (trigger == null)
        {
            trigger = target.AddComponent<EventTrigger>();
        }

        EventTrigger.Entry entry = new EventTrigger.Entry()
        {
            eventID = EventTriggerType.PointerDown,
        };

        entry.callback.AddListener(action);
        // Entries are appended, so calling this twice on one object makes a single press fire the
        // action twice.
        trigger.triggers.Add(entry);
    }
    /// <summary>
    /// 快速綁定事件系統(陣列專用)
    /// </summary>
    /// <param name="targets">作用對象陣列</param>
    /// <param name="action">行為</param>
    public static void EventTool(GameObject[] targets, UnityAction<int, BaseEventData> action)
    {
        for (int i = 0; i < targets.Length; i++)
        {
            EventTrigger trigger = targets[i].GetComponent<EventTrigger>();

            if (trigger == null)
            {
                trigger = targets[i].AddComponent<EventTrigger>();
            }

            EventTrigger.Entry entry = new EventTrigger.Entry()
            {
                eventID = EventTriggerType.PointerDown,
            };

            int tempI = i;
            // Copying i into tempI gives each lambda its own index; capturing the shared loop
            // variable would make every object report targets.Length.
            entry.callback.AddListener((data) => { action(tempI, data); });
            trigger.triggers.Add(entry);
        }
    }
    /// <summary>
    /// 呼叫影片控制
    /// </summary>
    /// <param name="video">影片陣列</param>
    /// <param name="index">影片編號</param>
    public static void CallVideo(List<VideoPlayer> video, int index)
    {
        // Accepts -1 through Count-1, where -1 hides every player without starting one; with an
        // empty list only -1 passes and nothing else happens.
        if (index > video.Count - 1 || index < -1)
        {
            Debug.Log("呼叫影片參數超出範圍");
            return;
        }

        for (int i = 0; i < video.Count; i++)
        {
            // Every player's parent is parked at local x 20 first, so only the chosen one is left
            // at the origin.
            video[i].transform.parent.localPosition = new Vector3(20f, 0f, 0f);
        }

        if (index == -1)
            return;

        video[index].transform.parent.localPosition = new Vector3(0f, 0f, 0f);
        // Rewinds before Play so a replayed clip starts from its beginning.
        video[index].time = 0f;
        video[index].Play();
    }
}
