/*
 * Wraps an Entity Framework set of one entity type so callers can query, insert, update and delete
 * it, converting between entity and model objects with the static AutoMapper mapper. Every method
 * works on the context passed to the constructor, so repositories built on the same context share
 * its change tracking, and nothing is written until that context saves. Reads return either mapped
 * models or tracked entities, while writes only stage changes. Methods taking a plain delegate
 * filter in memory after loading rows, while GetWithInclude takes an expression that the database
 * can evaluate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;

using GoodHabbs.Data.Entities;
using GoodHabbs.Business.Models;
using AutoMapper;

namespace GoodHabbs.Data.Repository
{
    public class GenericRepository<TData, TModel> : Interfaces.IGenericRepository<TData, TModel>
        where TData : BaseEntityNoId, IHasId, IHasAuditFields, new()
            where TModel : BaseModel
    {


        /// <summary>
        /// Both fields come from the constructor and are shared with whoever owns the context,
        /// which decides when staged changes are saved.
        /// </summary>
        internal GoodHabsDataContext Context;
        internal DbSet<TData> DbSet;

        public GenericRepository(GoodHabsDataContext context)
        {
            this.Context = context;
            this.DbSet = context.Set<TData>();
        }

        public virtual IEnumerable<TModel> Get()
        {
            // Needs the mappings from GoodHabsDataContext.InitializeMappers to be set up before
            // the first call.
            return Mapper.Map<List<TData>, IEnumerable<TModel>>(this.DbSet.ToList());
        }        

        public virtual TData GetByID(object id)
        {
            // Find looks in entities the context already tracks before querying the database, and
            // returns null when no row has the key.
            return this.DbSet.Find(id);
        }

        /// <summary>
        /// Only stages the insert; the row reaches the database when the owning context saves,
        /// which fills the Id in on the returned entity.
        /// </summary>
        public virtual TData Insert(TModel modelObject, bool updateSystemFields) 
        {
            if (modelObject == null)
            {
                throw new Exception("Cannot save null object");
            }
            // This lambda goes to the queryable overload, so the duplicate check runs as a
            // database query on Id.
            var existingEntity = this.DbSet.FirstOrDefault(entity => entity.Id == modelObject.Id);

            if (existingEntity != null)
            {
                throw new Exception("Item already exist; use Save method instead");
            }                       
            
            var newEntity = Mapper.Map<TModel, TData>(modelObject);

            // Stamps audit fields on both objects, so the caller's model shows the same values
            // that will be saved.
            UpdateCreated(modelObject, newEntity);

            this.DbSet.Add(newEntity);
            return newEntity;
        }

        public virtual void Delete(object id)
        {
            // When no row matches, Find returns null and that null is passed to the overload
            // below.
            TData entityToDelete = this.DbSet.Find(id);
            this.Delete(entityToDelete);
        }

        public virtual void Delete(TData entityToDelete)
        {          
            // Remove only accepts tracked entities, so an entity loaded by another context is
            // attached first.
            if (Context.Entry(entityToDelete).State == EntityState.Detached)
            {
                this.DbSet.Attach(entityToDelete);
            }
            this.DbSet.Remove(entityToDelete);
        }

        public virtual void Update(TData entityToUpdate)
        {
            this.DbSet.Attach(entityToUpdate);
           
            // Marking the whole entry Modified makes the save write every column, not only the
            // ones that changed.
            this.Context.Entry(entityToUpdate).State = EntityState.Modified;            
        }


        public virtual IEnumerable<TData> GetMany(Func<TData, bool> where)
        {
            // The predicate is a delegate rather than an expression, so every row is loaded and
            // filtered in memory.
            return this.DbSet.Where(where).ToList();
        }

        public virtual IQueryable<TData> GetManyQueryable(Func<TData, bool> where)
        {
            return this.DbSet.Where(where).AsQueryable();
        }

        // Basic Queries
        public IEnumerable<TModel> Get(Func<TData, Boolean> where)
        {
            return Mapper.Map<List<TData>, IEnumerable<TModel>>(
              this.DbSet.Where(where).ToList()
            );
        }

        public void Delete(Func<TData, Boolean> where)
        {
            IQueryable<TData> objects = this.DbSet.Where<TData>(where).AsQueryable();
            foreach (TData obj in objects)
                this.DbSet.Remove(obj);
        }

        public virtual IEnumerable<TData> GetAll()
        {
            return this.DbSet.ToList();
        }

        /// <summary>
        /// Each include path is applied in turn, so {"Tokens"} gives
        /// DbSet.Include("Tokens").Where(predicate), which stays unexecuted until enumerated.
        /// </summary>
        public IQueryable<TData> GetWithInclude(System.Linq.Expressions.Expression<Func<TData, bool>> predicate, params string[] include)
        {
            IQueryable<TData> query = this.DbSet;
            query = include.Aggregate(query, (current, inc) => current.Include(inc));
            return query.Where(predicate);
        }

        public bool Exists(object primaryKey)
        {
            return this.DbSet.Find(primaryKey) != null;
        }

        public TData GetSingle(Func<TData, bool> predicate)
        {
            // Throws when no row or more than one row matches.
            return this.DbSet.Single(predicate);
        }

        public TData GetFirst(Func<TData, bool> predicate)
        {
            // Throws when no row matches.
            return this.DbSet.First(predicate);
        }

        private void UpdateCreated(TModel modelObject, TData dataObject, bool updateSystemFields = true)
        {
            // Creation and last-modified times are the same UTC value at insert.
            dataObject.CreationDate = DateTime.Now.ToUniversalTime();
            modelObject.CreationDate = dataObject.CreationDate;

            dataObject.LastModifiedDate = dataObject.CreationDate;
            modelObject.LastModifiedDate = dataObject.CreationDate;

            // The creator identity is a fixed pair of strings, copied below into every creator and
            // modifier field.
            dataObject.CreatedBy = "Melnozo";
            dataObject.CreatedByName = "Melnozo Evretec";

            modelObject.CreatedBy = dataObject.CreatedBy;
            modelObject.CreatedByName = dataObject.CreatedByName;

            dataObject.LastModifiedBy = dataObject.CreatedBy;
            dataObject.LastModifiedByName = dataObject.CreatedByName;

            modelObject.LastModifiedBy = dataObject.CreatedBy;
            modelObject.LastModifiedByName = dataObject.CreatedByName;
        }
    }
}
