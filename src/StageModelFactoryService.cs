using UnityEngine;

/// <summary>
/// ステージモデルファクトリサービス。
/// Only started with the other services; the stage models come with StageFactoryService.
/// </summary>
public class StageModelFactoryService : MonoBehaviour
{
}
