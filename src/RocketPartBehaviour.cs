/*
 * Flying part of a rocket. It forwards every collision and trigger contact to its parent
 * RocketBehaviour. It destroys itself and the parent once it moves more than 10 units past the
 * map's width or depth, or above y 10.
 */
using UnityEngine;

public class RocketPartBehaviour : MonoBehaviour
{
    public Rigidbody2D rigidbody2D;
    public RocketBehaviour Parent;

    public void Awake()
    {
        // Parent must be assigned in the inspector; Awake throws otherwise.
        rigidbody2D = GetComponent<Rigidbody2D>();
        if (Parent == null)
            throw new System.NullReferenceException("Parent");
    }

    public void FixedUpdate()
    {
        if (transform.position.x < -10 || transform.position.x > MapController.MAP_WIDTH+10 ||
            transform.position.y > 10 || transform.position.y < -MapController.MAP_HEIGTH-10)
        {
            Destroy(gameObject);
            Destroy(Parent.gameObject);
        }
    }

    public void OnCollisionEnter2D(Collision2D coll)
    {
        Parent.OnChildCollision(coll.collider);
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        Parent.OnChildCollision(other);
    }
}
