/*
 * Plays a door open-then-close animation and an alarm clip through static calls that route to the
 * last DoorsOpening instance to run Awake; both static methods throw if none has run yet.
 */
using System.Collections;
using Synovik.Audio;
using UnityEngine;

public class DoorsOpening : MonoBehaviour {

    [SerializeField] private float closeDelay = 2;
    [SerializeField] private Animator doorsAnimator;
    [SerializeField] private AudioClip alarmClip;
    static DoorsOpening instance;
    // Use this for initialization
    void Awake () {
        instance = this;
    }
	
    public static void OpenDoors()
    {
        instance.OpenDoor();
    }

    public static void PlaySound()
    {
        AudioManager.PlayInBackground(instance.alarmClip);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.transform.name == "Runner")
        {
           
        }
    }

    void OpenDoor()
    {
        StartCoroutine(DoorsOpeningSystem());
    }

    IEnumerator DoorsOpeningSystem()
    {
       
        doorsAnimator.SetTrigger("Open");

        // Waits closeDelay seconds of scaled game time before the Close trigger; a second
        // OpenDoors call meanwhile runs its own coroutine alongside this one.
        yield return new WaitForSeconds(closeDelay);
        
        doorsAnimator.SetTrigger("Close");
    }
}
