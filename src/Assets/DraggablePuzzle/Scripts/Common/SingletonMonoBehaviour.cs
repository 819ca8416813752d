/*
 * Keeps the first awakened instance of T for Instance and marks it to survive scene loads; any
 * later copy's GameObject is destroyed. Instance stays null until one Awake has run.
 */
using UnityEngine;

//
// シーンをまたいで1つだけ存在するMonoBehaviourの基底クラス
// 最初にAwakeしたインスタンスをInstanceとして保持し、2つ目以降は破棄する。
//
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get { return instance; }
    }

    protected virtual void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this as T;
        DontDestroyOnLoad(this.gameObject);
    }
}
