/*
 * Spawns player bullets from a pool built in Awake. SpawBullet passes the gun position and then
 * the index to Init, while SpawBulletBonus1 spawns a fixed five with the index first.
 */
using UniRx;
using UnityEngine;

public class BulletManager : MonoBehaviour
{
    public Bullet _bullet;
    Pool<Bullet> poolBullet;

    private void Awake()
    {
        poolBullet = new Pool<Bullet>(_bullet);
    }

    public void SpawBullet(Vector3 posGun, int count = 1)
    {
        // A count of zero or less spawns nothing.
        for (int i = 0; i < count; i++)
        {
            poolBullet.Spawn().Init(posGun, i);
        }
    }
    public void SpawBulletBonus1(Vector3 posGun){

        for (int i = 0; i < 5; i++)
        {
            poolBullet.Spawn().Init(i, posGun);
        }
    }
    
}
