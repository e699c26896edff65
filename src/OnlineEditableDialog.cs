using UnityEngine;

/// <summary>
/// プロフィールの編集のダイアログ
/// </summary>
public class OnlineEditableDialog : MonoBehaviour
{
}
