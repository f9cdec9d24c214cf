/*
 * Loads enemy definitions and spawns configured enemies. Awake parses one JSON text asset three
 * times, once per wrapper class. JsonUtility fills only the fields each wrapper declares, so that
 * single file carries the models, fireTypes and enemyTypes arrays. SpawnEnemyByType looks up an
 * enemy type row and passes its model, shield, fire type and score to SpawnEnemy, which takes a
 * pooled instance and configures its EnemyObject.
 */
using UnityEngine;

[System.Serializable]
public class EnemyData{
    /// <summary>
    /// Model and FireType are indexes into the models and fireTypes arrays of the same JSON file.
    /// </summary>
    public int Model;
    public int Shield;
    public int FireType;
    public int ScorePerKill;
}

[System.Serializable]
public class ModeloEnemigoData{
    public string AnimatorModel;
    public string SpriteModel;
}

[System.Serializable]
public class ModelosEnemigos{
    public ModeloEnemigoData[] models;
}

/// <summary>
/// A struct, so ReadModels can write through models[i].
/// </summary>
public struct ModeloEnemigo{
    public RuntimeAnimatorController AnimatorModel;
    public Sprite SpriteModel;
}

[System.Serializable]
public class FireType{
    /// <summary>
    /// FireRate is compared against Random.value on each shot turn, so it acts as a chance from 0
    /// to 1, and FireFreq is the seconds between turns. EnemyObject truncates BulletSpeed to an int
    /// to pick the bullet model.
    /// </summary>
    public float FireRate;
    public float FireFreq;
    public float BulletSpeed;
}

[System.Serializable]
public class FireTypes{
    public FireType[] fireTypes;
}

[System.Serializable]
public class EnemyTypes{
    public EnemyData[] enemyTypes;
}
public class EnemyFactory : MonoBehaviour
{
    public GameObject EnemyPrefab;

    private ModeloEnemigo[] Models;

    private FireType[] FireTypes;

    private EnemyData[] EnemyTypes;

    string modelsJson = "EnemyFactoryJSON";

    private void Awake()
    {
        Models = ReadModels();
        FireTypes = ReadFireTypes();
        EnemyTypes = ReadEnemyTypes();
    }

    /// <summary>
    /// Uses the same lookup as the bullet models. Animators load by name from the Enemies animator
    /// folder, and the sprite scan keeps the last name match or leaves null when there is none.
    /// </summary>
    public ModeloEnemigo[] ReadModels()
    {

        TextAsset textFile = Resources.Load(modelsJson) as TextAsset;
        ModelosEnemigos enemyModels = JsonUtility.FromJson<ModelosEnemigos>(textFile.text);

        ModeloEnemigo[] models = new ModeloEnemigo[enemyModels.models.Length];

        Sprite[] SpritesEnemigos = Resources.LoadAll<Sprite>("Sprites/Giraldeitor_Sprites");

        for (int i = 0; i < enemyModels.models.Length; i++) {

            models[i].AnimatorModel = (Resources.Load("Sprites/Animations/Animators/Enemies/" + enemyModels.models[i].AnimatorModel) as RuntimeAnimatorController);

            for (int spriteInt = 0; spriteInt < SpritesEnemigos.Length; spriteInt++) {
                if (SpritesEnemigos[spriteInt].name == enemyModels.models[i].SpriteModel) {
                    models[i].SpriteModel = SpritesEnemigos[spriteInt];
                }
            }
        }

        return models;
    }

    public FireType[] ReadFireTypes() {

        TextAsset textFile = Resources.Load(modelsJson) as TextAsset;
        FireTypes fireTypes = JsonUtility.FromJson<FireTypes>(textFile.text);
        

        return fireTypes.fireTypes;
    }

    public EnemyData[] ReadEnemyTypes() {


        TextAsset textFile = Resources.Load(modelsJson) as TextAsset;
        EnemyTypes enemyTypes = JsonUtility.FromJson<EnemyTypes>(textFile.text);

        return enemyTypes.enemyTypes;
    }
    

    /// <summary>
    /// Reset runs first so a reused pool instance loses its previous look and fire settings and
    /// stays not alive. ITSALIVE runs last, so Update and collision handling stay idle until every
    /// setting is in place. Out-of-range indexes throw.
    /// </summary>
    public EnemyObject SpawnEnemy(int iModel, int iShield, int iFireType, int iScorePerKill, Vector2 position) {

        GameObject Enemy = TrashMan.spawn(EnemyPrefab, Vector3.zero, Quaternion.identity);

        EnemyObject Enemigo = Enemy.GetComponent<EnemyObject>();
        Enemigo.Reset();

        Enemigo.SetSprite(Models[iModel].SpriteModel);
        Enemigo.SetAnimator(Models[iModel].AnimatorModel);

        Enemigo.SetShield(iShield);

        Enemigo.SetFireRate(FireTypes[iFireType].FireRate);
        Enemigo.SetFireFreq(FireTypes[iFireType].FireFreq);
        Enemigo.SetBulletSpeed(FireTypes[iFireType].BulletSpeed);

        Enemigo.SetPosition(position);

        Enemigo.SetScore(iScorePerKill);

        Enemigo.ITSALIVE();

        return Enemigo;
    }

    public EnemyObject SpawnEnemyByType(int iType, Vector2 position) {




        return SpawnEnemy(
                 EnemyTypes[iType].Model,
                 EnemyTypes[iType].Shield,
                 EnemyTypes[iType].FireType,
                 EnemyTypes[iType].ScorePerKill,
                 position
                 );
    }
}
