/*
 * Process-wide registry, created lazily, that maps entity IDs to BaseGameEntity objects.
 */
using System.Collections.Generic;

/// <summary>
/// 实体管理：按编号登记游戏实体
/// </summary>
public class EntityManager
{
    private static EntityManager instance;

    private Dictionary<int, BaseGameEntity> entityMap = new Dictionary<int, BaseGameEntity>();

    public static EntityManager Instance()
    {
        if (instance == null)
        {
            instance = new EntityManager();
        }
        return instance;
    }

    public void RegisterEntity(BaseGameEntity entity)
    {
        // Assigning through the indexer replaces any entity already stored under that ID. Entities
        // still at the default ID -1 therefore overwrite each other.
        entityMap[entity.ID] = entity;
    }

    public void RemoveAllEntity()
    {
        entityMap.Clear();
    }
}
