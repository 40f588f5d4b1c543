// Stand-in for EntitySpaces.Core (EntitySpaces is served by no registry): the collection the
// generated *Collection classes derive from. It holds the loaded or added entities, lists them
// for LINQ, and saves all their changes (deletes first) in one transaction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Interfaces;

namespace EntitySpaces.Core
{
    public abstract class esEntityCollectionBase : IEntityCollection, IEnumerable, IDisposable
    {
        private readonly List<esEntity> _entities = new List<esEntity>();
        private readonly List<esEntity> _deleted = new List<esEntity>();
        private readonly CollectionProperties _es = new CollectionProperties();
        private readonly Dictionary<string, object> _fks = new Dictionary<string, object>();

        protected abstract IMetadata Meta { get; }

        protected abstract string GetCollectionName();

        /// <summary>The query the collection loads with.</summary>
        protected abstract esDynamicQuery GetDynamicQuery();

        /// <summary>Wires a query to load into this collection.</summary>
        protected abstract void HookupQuery(esDynamicQuery query);

        internal abstract esEntity NewEntity();

        public CollectionProperties es
        {
            get { return _es; }
        }

        esConnection IEntityCollection.Connection
        {
            get { return _es.Connection; }
        }

        public class CollectionProperties
        {
            private readonly esConnection _connection = new esConnection();

            internal CollectionProperties()
            {
            }

            public esConnection Connection
            {
                get { return _connection; }
            }
        }

        /// <summary>Foreign key values of a parent row (named by the generated code only).</summary>
        public Dictionary<string, object> fks
        {
            get { return _fks; }
        }

        internal List<esEntity> Entities
        {
            get { return _entities; }
        }

        /// <summary>The entities not marked deleted.</summary>
        public int Count
        {
            get { return _entities.Count; }
        }

        /// <summary>Replaces the contents with one entity per loaded row; false when none was loaded.</summary>
        protected bool OnQueryLoaded(DataTable table)
        {
            _entities.Clear();
            _deleted.Clear();
            foreach (DataRow row in table.Rows)
            {
                esEntity entity = NewEntity();
                entity.es.Connection.Name = _es.Connection.Name;
                entity.Fill(row);
                _entities.Add(entity);
            }
            return table.Rows.Count > 0;
        }

        /// <summary>Loads every row of the table.</summary>
        public bool LoadAll()
        {
            var query = (esDynamicQuery)Activator.CreateInstance(GetDynamicQuery().GetType());
            HookupQuery(query);
            return query.Load();
        }

        public void MarkAllAsDeleted()
        {
            foreach (esEntity entity in _entities)
            {
                entity.MarkAsDeleted();
                if (entity.es.IsDeleted)
                    _deleted.Add(entity);
            }
            _entities.Clear();
        }

        /// <summary>Writes every change in one transaction (or in the enclosing transaction scope).</summary>
        public void Save()
        {
            esCommandRunner.Run(_es.Connection, true, runner =>
            {
                foreach (esEntity entity in _deleted)
                    entity.WriteRow(runner);
                foreach (esEntity entity in _entities)
                    entity.WriteRow(runner);
            });
            _deleted.Clear();
            foreach (esEntity entity in _entities)
                entity.AcceptChanges();
            _entities.RemoveAll(entity => entity.IsDetached);
        }

        public void Dispose()
        {
            _entities.Clear();
            _deleted.Clear();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _entities.GetEnumerator();
        }
    }

    public abstract class esEntityCollection<T> : esEntityCollectionBase, IEnumerable<T> where T : esEntity, new()
    {
        internal override esEntity NewEntity()
        {
            return new T();
        }

        public T this[int index]
        {
            get { return (T)Entities[index]; }
        }

        public void Add(T entity)
        {
            Entities.Add(entity);
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach (esEntity entity in Entities)
                yield return (T)entity;
        }
    }
}
