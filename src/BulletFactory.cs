/*
 * Builds bullets and spawns them from a pool. On Awake, ReadBulletModels turns the JSON text asset
 * into a BulletModel array of loaded animators and sprites. SpawnBullet indexes that array by
 * model number, takes an instance from TrashMan and hands the chosen animator to its BulletObject.
 * Awake must run before any SpawnBullet call, or the array is still null.
 */
using UnityEngine;

[System.Serializable]
public class BulletModelData {
    public string AnimatorBullet;
    public string SpriteBullet;
}

[System.Serializable]
public class BulletModels {
    public BulletModelData[] bulletModels;
}

/// <summary>
/// A struct, so ReadBulletModels can write through models[i].
/// </summary>
public struct BulletModel {
    public RuntimeAnimatorController AnimatorBullet;
    public Sprite SpriteBullet;
}

public class BulletFactory : MonoBehaviour {
    public GameObject BulletPrefab;
    private BulletModel[] bulletModels;
    string bulletsJson = "BulletFactoryJSON";
    private void Awake() {
        bulletModels = ReadBulletModels();
    }

    /// <summary>
    /// Model must be a valid index into the JSON list, and an index out of range throws. Bullets
    /// are placed at z 10 whatever the caller's depth.
    /// </summary>
    public void SpawnBullet(int model, bool isEnemy, float speed, float x, float y) {

        GameObject bullet = TrashMan.spawn(BulletPrefab, new Vector3(x, y, 10f), Quaternion.identity);

        BulletObject bulletObject = bullet.GetComponent<BulletObject>();
        if (bulletObject == null) {
            return;
        }

        RuntimeAnimatorController animatorModel = bulletModels[model].AnimatorBullet;

        bulletObject.ShotBullet(animatorModel, isEnemy, speed);
    }


    /// <summary>
    /// Each JSON entry names an animator in the Bullets animator folder and a sprite by name. A
    /// missing animator is left null, and the sprite scan keeps the last sprite whose name matches,
    /// or null if none does.
    /// </summary>
    public BulletModel[] ReadBulletModels() {

        TextAsset textFile = Resources.Load(bulletsJson) as TextAsset;
        BulletModels bulletsModels = JsonUtility.FromJson<BulletModels>(textFile.text);

        BulletModel[] models = new BulletModel[bulletsModels.bulletModels.Length];

        Sprite[] SpritesBullets = Resources.LoadAll<Sprite>("Sprites/Giraldeitor_Shots");

        for (int i = 0; i < bulletsModels.bulletModels.Length; i++) {

            models[i].AnimatorBullet = (Resources.Load("Sprites/Animations/Animators/Bullets/" + bulletsModels.bulletModels[i].AnimatorBullet) as RuntimeAnimatorController);

            for (int spriteInt = 0; spriteInt < SpritesBullets.Length; spriteInt++) {
                if (SpritesBullets[spriteInt].name == bulletsModels.bulletModels[i].SpriteBullet) {
                    models[i].SpriteBullet = SpritesBullets[spriteInt];
                }
            }

        }

        return models;
    }

}
