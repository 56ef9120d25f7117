/*
 * Holds the active buffs of a battle and two separate property sets, one for
 * PropertyUnitType.player and one for every other unit type. OnInit sets up both property
 * components and the buff dictionary, so every other call relies on it having run first. Buffs are
 * keyed by config id, so adding the same id again reuses one BuffEntity and calls InitBuff on it
 * again. Property reads and additions go to the matching set by unit type.
 */
using HotfixScript.PropertyData;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 战斗buff与属性管理，主角与守护者各一份属性
    /// </summary>
    class BattleBuffComp : EntityObject
    {
        private PropertyUnitComp playerPropertyComp;
        private PropertyUnitComp summonerPropertyComp;
        /// <summary>
        /// 生效中的buff, key为buff配置id
        /// </summary>
        private DictionaryClass<int, BuffEntity> buffEntityDic;

        protected override void OnInit()
        {
            playerPropertyComp = AddEntityObject<PropertyUnitComp>();
            summonerPropertyComp = AddEntityObject<PropertyUnitComp>();
            buffEntityDic = new DictionaryClass<int, BuffEntity>();
            enabled = true;
        }

        /// <summary>
        /// 读档恢复存档中的buff
        /// </summary>
        public void CheckSaveDataBuff()
        {
            // Each saved entry goes through AddBuff with its config id and its saved Id; an empty
            // buffPros array restores nothing.
            BuffPro[] buffPros = PlayerDatas.Instance.buffBag.buffPros;
            for (int i = 0; i < buffPros.Length; i++)
            {
                AddBuff(buffPros[i].configId, buffPros[i].Id);
            }
        }

        /// <summary>
        /// 添加buff, Id为0是新加(同id叠层), 大于0是读档恢复
        /// </summary>
        public void AddBuff(int buffId, int Id)
        {
            if (!buffEntityDic.ContainsKey(buffId))
            {
                buffEntityDic.Add(buffId, AddEntityObject<BuffEntity>());
            }
            // InitBuff runs for new and existing entries alike, so a repeated id updates the
            // existing entity instead of creating a second one.
            buffEntityDic[buffId].InitBuff(buffId, Id);
        }

        public void RemoveBuff(int buffId)
        {
            buffEntityDic.Remove(buffId);
        }

        public NumberSuperValue GetPropertyUnitValue(PropertyUnitType unitType, int propertyId)
        {
            return GetPropertyComp(unitType).GetProperty(propertyId);
        }

        public void AddCalcPropertyUnitValue(PropertyUnitType unitType, DictionaryClass<int, PropertyValue> addProperty, bool add)
        {
            GetPropertyComp(unitType).AddCalcProperty(addProperty, add);
        }

        private PropertyUnitComp GetPropertyComp(PropertyUnitType unitType)
        {
            // Any unit type other than player maps to the summoner set.
            return unitType == PropertyUnitType.player ? playerPropertyComp : summonerPropertyComp;
        }
    }
}
