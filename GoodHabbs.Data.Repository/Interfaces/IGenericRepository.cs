/*
 * A generic repository contract over entity type TData. Most reads and writes use entities, while
 * Get returns and Insert takes business models of type TModel, so an implementation maps between
 * the two. Filters come as delegates, except in GetWithInclude, which takes an expression and the
 * names of navigation properties to load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace GoodHabbs.Data.Repository.Interfaces
{
    /// <summary>
    /// Reads and writes entities of type TData; Get and Insert work with business type TModel.
    /// </summary>
    public interface IGenericRepository<TData, TModel>
    {
        IEnumerable<TModel> Get();
        TData GetByID(object id);
        TData Insert(TModel modelObject, bool updateSystemFields);
        void Delete(object id);
        void Delete(TData entityToDelete);
        void Update(TData entityToUpdate);
        IEnumerable<TData> GetMany(Func<TData, bool> where);
        IQueryable<TData> GetManyQueryable(Func<TData, bool> where);
        IEnumerable<TModel> Get(Func<TData, Boolean> where);
        void Delete(Func<TData, Boolean> where);
        IEnumerable<TData> GetAll();
        IQueryable<TData> GetWithInclude(Expression<Func<TData, bool>> predicate, params string[] include);
        bool Exists(object primaryKey);
        TData GetSingle(Func<TData, bool> predicate);
        TData GetFirst(Func<TData, bool> predicate);
    }
}
