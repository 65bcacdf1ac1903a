/*
 * MonoBehaviour that owns the registered tables. Create registers them, Find<T> fetches one by
 * exact type, Unload empties each one, and Delete unloads them and then drops them. Only the two
 * mole weight tables are loaded here, from text resources named after their class. The phonics
 * tables are added after that loop, so they never get Load and must be filled through their own
 * SetData or Add.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Phonics
{
    public class TableMgr : MonoBehaviour
    {
        private List<TableBase> _registeredTable = new List<TableBase>();

        public void Create()
        {
            RegisterTables();
        }

        public void Delete()
        {
            Unload();
            UnregisterTables();
        }

        public void Unload()
        {
            foreach (TableBase table in _registeredTable) table.Unload();
        }

        public TABLE Find<TABLE>() where TABLE : TableBase
        {
            // Matches the exact runtime type, so a subclass of TABLE is not found; returns null
            // when no such table is registered.
            return _registeredTable.Find(x => x.GetType() == typeof(TABLE)) as TABLE;
        }

        private void RegisterTables()
        {
            // Table Data를 로드합니다.
            _registeredTable.Add(new mole_weight_table());
            _registeredTable.Add(new mole_joker_weight_table());
            foreach (TableBase table in _registeredTable)
            {
                // The resource path is the class name under table/, e.g.
                // "table/mole_weight_table".
                string data = ResourceManager.Instance.LoadText("table/" + table.GetType().Name);
                if (!table.Load(data))
                {
                    Debug.LogError("Fail to load table : " + table.GetType().Name + ".json");
                }
            }

            _registeredTable.Add(new BookDataTable());
            _registeredTable.Add(new CtgrInfoDataTable());
            _registeredTable.Add(new CtgrStepDataTable());
            _registeredTable.Add(new CnttTpDataTable());
            _registeredTable.Add(new StepDataTable());
        }

        private void UnregisterTables()
        {
            _registeredTable.Clear();
        }

        public void ClearTables()
        {
            // Drops the current tables without calling Unload and builds fresh ones, reloading the
            // mole tables from resources. A table fetched earlier through Find keeps its old
            // contents.
            UnregisterTables();
            RegisterTables();
        }
    }
}
