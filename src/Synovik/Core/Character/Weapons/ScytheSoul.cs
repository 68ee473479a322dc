/*
 * A pooled effect that keeps facing the main camera and moves toward its Target, removing itself
 * once within distanceThreshold.
 */
using GALMEZA.ObjectPooling;
using GALMEZA.StandardExtensions;
using UnityEngine;

namespace Synovik.Core.Character.Weapons
{
  public class ScytheSoul : PoolableObject
  {
    [SerializeField] private float speed;
    [SerializeField] private float distanceThreshold = 1f;
    [SerializeField] private Transform lookAtObject;

    // Properties
    public Transform Target { get; private set; }
    public Transform LookAtTarget {get; private set;}


    // Event functions
    private void Start()
    {
      // Start runs once per instance, so a reused soul keeps the camera it found on its first use.
      LookAtTarget = UnityEngine.Camera.main.transform;
    }


    // Public functions
    public void SetTarget(Transform target)
    {
      Target = target;
    }


    private void Update()
    {
      lookAtObject.LookAt(LookAtTarget);

      if (Target != null)
      {
        if (Vector3.Distance(transform.position, Target.position) < distanceThreshold)
        {
          Destroy();
        }
        else
        {
          // MoveTowards never overshoots; with speed 10 at 60 fps, the soul covers about 0.17
          // units a frame.
          transform.position = Vector3.MoveTowards(transform.position, Target.position, speed * Time.deltaTime);
        }
      }
    }
  }
}
