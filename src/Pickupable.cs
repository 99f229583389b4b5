/*
 * Turns this object into a one-time collectible: the first player or opponent kart to enter its
 * trigger gets a weapon, NOS, battery charge, coins or a diamond, depending on whatIsThis. Start
 * caches a shared "AS" audio object, the scene's Kart and the spawn position. OnTriggerEnter sets
 * used, which blocks further pickups and makes LateUpdate float the object upward and destroy it.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public enum PickupableType
{
    Pickup,
    NOS,
    Battery,
    GoldCoin,
    Diamond
}

[Serializable]
[AddComponentMenu("CORE/Pickupable")]
public class Pickupable : MonoBehaviour
{
    public PickupableType whatIsThis;
    public GameObject instantiateObj;
    /// <summary>
    /// Weapons are drawn uniformly by index, so "TNT", which is listed twice, has a 2-in-10 chance
    /// against 1-in-10 for the others.
    /// </summary>
    public string[] pickupType = new[] { "TNT", "NOS", "TNT", "Bomb", "Ice", "Fire", "Glitch", "Oil", "FryingPan", "Glue" };
    public AudioClip sound;
    /// <summary>
    /// Only GoldCoin reads this, and it needs at least two entries; the integer Random.Range
    /// excludes the top value, so {5, 10} grants 5 to 9 coins.
    /// </summary>
    public int[] amount;
    bool used = false;
    GameObject ax;
    Kart ply;

    ObjectRotator rotate;
    Vector3 awakePosition;
    bool[] unlockedPowerUpBool;
    int unlockedPowerUp;

    public virtual void Start()
    {
        // Every pickup shares one AudioSource on an object named "AS", created by whichever pickup
        // starts first.
        if (!GameObject.Find("AS"))
        {
            ax = new GameObject("AS");
            ax.AddComponent(typeof(AudioSource));
        }
        else
            ax = GameObject.Find("AS");

        ply = FindObjectOfType(typeof(Kart)) as Kart;
        rotate = GetComponent(typeof(ObjectRotator)) as ObjectRotator;
        // This is captured before any rising motion, so a spawned Instantiator receives the
        // original spot.
        awakePosition = transform.position;
    }

    public virtual void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player" && !used)
        {
            used = true;

            if (instantiateObj)
            {
                var obj = Instantiate(instantiateObj, transform.position, transform.rotation) as GameObject;
                StartCoroutine(
                (obj.GetComponent(typeof(Instantiator)) as Instantiator).ManualInstantiate(1, awakePosition));
            }

            // A player who already holds a weapon gets nothing here, but the pickup is still
            // consumed.
            if (whatIsThis == PickupableType.Pickup && !ply.HasWeapon())
            {
                ply.AddWeapon(pickupType[Random.Range(0, pickupType.Length)]);
                ax.audio.clip = sound;
                ax.audio.Play();
            }

            if (whatIsThis == PickupableType.NOS)
            {
                // The integer range adds 50 to 299, then the total is clamped to maxNOS.
                ply.nos += Random.Range(50, 300);
                if (ply.nos >= ply.maxNOS)
                    ply.nos = ply.maxNOS;
                ax.audio.clip = sound;
                ax.audio.Play();
            }

            if (whatIsThis == PickupableType.Battery)
            {
                ply.battery += Random.Range(1, 5);
                // The range adds 1 to 4 charge, capped at 10.
                if (ply.battery >= 10)
                    ply.battery = 10;
                ax.audio.clip = sound;
                ax.audio.Play();
            }

            if (whatIsThis == PickupableType.GoldCoin)
            {
                ply.AddCoins(Random.Range(amount[0], amount[1]));
                AudioSource.PlayClipAtPoint(sound, transform.position);
            }

            if (whatIsThis == PickupableType.Diamond)
            {
                ply.diamonds += 1;
                AudioSource.PlayClipAtPoint(sound, transform.position);
            }
        }

        // Opponents cannot take coins or diamonds, so those stay for the player.
        if (col.gameObject.tag == "Opponent" && !used && whatIsThis != PickupableType.GoldCoin &&
            whatIsThis != PickupableType.Diamond)
        {
            used = true;
            if (instantiateObj)
            {
                var obj = Instantiate(instantiateObj, transform.position, transform.rotation) as GameObject;
                StartCoroutine(
                (obj.GetComponent(typeof(Instantiator)) as Instantiator).ManualInstantiate(1, awakePosition));
            }

            var oppo = col.transform.root.GetComponent(typeof (AIKart)) as AIKart;
            // Bosses never get weapons or battery, but they still get NOS.
            if (whatIsThis == PickupableType.Pickup && !oppo.HasWeapon() && !oppo.isBoss)
                oppo.AddWeapon(pickupType[Random.Range(0, pickupType.Length)]);
            if (whatIsThis == PickupableType.NOS)
            {
                oppo.nos += Random.Range(100, 300);
                if (oppo.nos >= oppo.maxNOS)
                    oppo.nos = oppo.maxNOS;
            }

            if (whatIsThis == PickupableType.Battery && !oppo.isBoss)
            {
                oppo.battery += Random.Range(1, 5);
                if (oppo.battery >= 10)
                    oppo.battery = 10;
            }
        }
    }

    public virtual void LateUpdate()
    {
        if (used)
        {
            Destroy(rotate);
            // Rises about 30 units per second until removal.
            transform.position = new Vector3(transform.position.x, transform.position.y + 30 * Time.deltaTime, transform.position.z);
            Destroy(gameObject, 1);
        }
    }

    public virtual void Reset()
    {
        // Reset runs when the component is added in the editor, giving it a trigger BoxCollider.
        gameObject.AddComponent(typeof (BoxCollider));
        if (!collider.isTrigger)
            collider.isTrigger = true;
    }
}
