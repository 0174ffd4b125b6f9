using EduUtils;
using UnityEngine;

/// <summary>
/// Destroys its GameObject once canDestroy is set and destroyDelay seconds have passed.
/// maxHitDamage is not read here.
/// </summary>
public class Damage : MonoBehaviour
{
    public bool canDestroy = false;
    public float destroyDelay = 1;
    public float maxHitDamage;
    
    // Update is called once per frame
    void Update()
    {
        if (canDestroy)
        {
            destroyDelay -= Time.deltaTime;
            if (destroyDelay < 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
