using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the bullet scripts. Move carries the bullet from where it was fired to the scene's
/// target; hitting an enemy attacks it and spends the bullet, reaching the target scores in the
/// game scene and spends it too.
/// </summary>
public abstract class Bullet : MonoBehaviour, IBullet
{
    public float attack;
    public float speed = Value.BULLET_SPEED;
    public TrailRenderer tr;
    public Collider2D c;

    protected Vector3 myPosition;
    protected float currentLerpDistance;

    public void SetAttack(float attack)
    {
        this.attack = attack;
    }

    public void Move()
    {
        StartCoroutine(MoveCoroutine());
    }

    protected virtual IEnumerator MoveCoroutine()
    {
        tr.enabled = true;
        c.enabled = true;

        // C_Game.instance being null means the select scene is running, as in GetKnockBack.
        Transform target = C_Game.instance == null ? C_Select.instance.target : C_Game.instance.target;
        myPosition = transform.position;
        currentLerpDistance = 0;
        while (true)
        {
            // Steps by speed per frame, as GuideBullet does.
            currentLerpDistance += speed;
            transform.position = Vector3.Lerp(myPosition, target.position, currentLerpDistance);
            yield return null;
        }
    }

    public abstract void Attack(Collider2D c);

    public virtual void OnTriggerEnter2D(Collider2D c)
    {
        if (c.CompareTag("enemy") == true)
        {
            if (c.gameObject.activeSelf == true)
            {
                Attack(c);
                if (this.gameObject.activeSelf == true)
                {
                    StartCoroutine(DisableObject());
                }
            }
        }
        else if (c.CompareTag("target") == true)
        {
            if (C_Scene.instance.scene == Enum.SCENE.GAME)
            {
                c.GetComponent<Target>().TriggerBullet((int)attack);
            }
            if (this.gameObject.activeSelf == true)
            {
                StartCoroutine(DisableObject());
            }
        }
    }

    /// <summary>
    /// Puts the bullet away; its collider goes off at once so it hits nothing more.
    /// </summary>
    protected IEnumerator DisableObject()
    {
        c.enabled = false;
        yield return null;
        Reset();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops the flight and switches the trail and collider off, so a reused bullet starts clean.
    /// </summary>
    public void Reset()
    {
        StopAllCoroutines();
        tr.enabled = false;
        c.enabled = false;
        currentLerpDistance = 0;
    }
}
