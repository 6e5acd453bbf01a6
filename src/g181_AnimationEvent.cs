/*
 * Each parameterless public method invokes one serialized UnityEvent, running whatever listeners
 * are assigned to it in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class g181_AnimationEvent : MonoBehaviour
{
    [SerializeField] UnityEvent event_0;
    [SerializeField] UnityEvent event_1;
    [SerializeField] UnityEvent event_2;

    public void RaiseFirstEvent(){
        event_0.Invoke();
    }

    public void RaiseSecondEvent(){
        event_1.Invoke();
    }

    public void RaiseThirdEvent(){
        event_2.Invoke();
    }
}
