using UnityEngine;

// テスト用の機能を置くコンポーネント(プレイ画面のスクリプトオブジェクトに付く)
public class testFunc : MonoBehaviour
{
}
