/*
 * Drives a spinning orb that travels in a straight line from its start point and goes idle once it
 * is more than 50 units away. Spawn clones a marker object and then calls Initialize, which clones
 * the orb prefab, plays its "rot" animation and enters the rotate state. Each Tick advances the
 * state machine. ApplyTransform, called separately, copies the position and heading onto the clone
 * and places the marker on the orb. Release destroys both clones.
 */
using UnityEngine;

namespace App.Enemies {
class OrbController : StateMachine {
  public const int IdleState = 0;
  public const int RotateState = 1;
  Vector3 position;
  Vector3 direction;
  Vector3 velocity;
  float speed = 1.0f;
  float angle;
  float rotationSpeed = 3.0f;
  float orbScale = 3.0f;
  float markerSize = 3.0f;
  Vector3 startPosition;
  GameObject rootObject;
  GameObject orbObject;
  GameObject marker;
  public GameObject GetOrbObject() {
    return orbObject;
  }
  public GameObject GetRootObject() {
    return rootObject;
  }
  public Vector3 GetPosition() {
    return position;
  }
  public Vector3 GetDirection() {
    return direction;
  }
  public float GetMarkerSize() {
    return markerSize;
  }
  public Vector3 GetOrbScale() {
    Vector3 size;
    size.x = orbScale;
    size.y = orbScale;
    size.z = orbScale;
    return size;
  }
  public Vector3 GetOrbPosition() {
    return position;
  }

  public Vector3 GetMarkerScale() {
    Vector3 size;
    size.x = markerSize;
    size.y = markerSize;
    size.z = markerSize;
    return size;
  }

  public void Spawn(Vector3 pos, Vector3 heading, GameObject obj, GameObject shadow) {
    // The marker is cloned only here; if Initialize is called on its own, no marker is created and
    // ApplyTransform skips a null one.
    marker = (GameObject)Object.Instantiate(shadow);
    Initialize(pos, heading, obj);
  }

  public void Initialize(Vector3 pos, Vector3 heading, GameObject obj) {
    rootObject = (GameObject)Object.Instantiate(obj);
    orbObject = rootObject.transform.FindChild("tamapos/tama").gameObject;
    orbObject.animation.Play("rot");
    SetState(RotateState);
    position = pos;
    direction = heading;
    startPosition = position;
  }

  public void Release() {
    Object.Destroy(rootObject);
    Object.Destroy(marker);
  }

  public void ApplyTransform() {
    rootObject.transform.position = GetPosition();
    rootObject.transform.LookAt(GetPosition() + GetDirection());
    if (marker != null) {
      marker.transform.position = GetOrbPosition();
      marker.transform.localScale = GetMarkerScale();
    }
  }

  public void Tick() {
    switch (GetState()) {
    case IdleState:
      StateIdle();
      break;
    case RotateState:
      StateRotate();
      break;
    }
  }

  public void StateIdle() {
    if (Phase == 0) {
      AdvancePhase();
    } else if (Phase == 1) {
      // nop
    }
  }

  public void StateRotate() {
    if (Phase == 0) {
      angle = 0.0f;
      velocity.y = 0.0f;
      // Only the x and z parts of the heading set the velocity, so the orb stays level. With speed
      // 1 and heading (1, 0, 0), it moves 1 unit per tick and passes 50 units on tick 51.
      velocity.x = speed * direction.x;
      velocity.z = speed * direction.z;
      AdvancePhase();
    } else if (Phase == 1) {
      angle += rotationSpeed;
      if (angle > 360.0f) {
        angle -= 360.0f;
      }
      position += velocity;
      if ((startPosition - position).magnitude > 50.0f) {
        SetState(IdleState);
        StateIdle();
      }
    }
  }
}
}
