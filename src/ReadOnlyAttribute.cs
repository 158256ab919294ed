using UnityEngine;

// インスペクター上で編集させない表示用の属性
public class ReadOnlyAttribute : PropertyAttribute
{
}
