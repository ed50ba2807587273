/*
 * Groups the user, token and product repositories around one context that the unit creates and
 * owns. Each repository is built on first access and reused, so changes staged through any of them
 * are committed together by one call to Save. Callers stage changes through the repositories, call
 * Save, and then dispose the unit, which disposes the context.
 */
using System;
using System.Collections.Generic;

using GoodHabbs.Data.Repository.Migrations;
using GoodHabbs.Data.Entities;

using System.Data.Entity.Validation;
using System.IO;
using System.Diagnostics;

using GoodHabbs.Business.Models;

namespace GoodHabbs.Data.Repository.UnitOfWork
{
    public class UnitOfWork : IDisposable
    {
        GenericRepository<SiteUserEntity, SiteUser> _userRepository;
        GenericRepository<TokenEntity, Token> _tokenRepository;
        GenericRepository<ProductEntity, Product> _productRepository;
        /// <summary>
        /// Owned by this unit and disposed together with it, and shared by every repository it
        /// hands out.
        /// </summary>
        private GoodHabsDataContext _context = null;        

        public UnitOfWork()
        {
            _context = new GoodHabsDataContext();            
        }
                      
        /// <summary>
        /// Created on first access and cached, so one unit never holds two repositories for the
        /// same entity type.
        /// </summary>
        public GenericRepository<SiteUserEntity, SiteUser> UserRepository
        {
            get
            {
                if (this._userRepository == null)
                    this._userRepository = new GenericRepository<SiteUserEntity, SiteUser>(_context);
                return _userRepository;
            }
        }
        public GenericRepository<TokenEntity, Token> TokenRepository
        {
            get
            {

                if (this._tokenRepository == null)
                    this._tokenRepository = new GenericRepository<TokenEntity, Token>(_context);
                return _tokenRepository;
            }
        }

        public GenericRepository<ProductEntity, Product> ProductRepository
        {
            get
            {

                if (this._productRepository == null)
                    this._productRepository = new GenericRepository<ProductEntity, Product>(_context);
                return _productRepository;
            }
        }     
        /// <summary>
        /// On validation failure, each failing entity and property is appended to a log file before
        /// the exception is rethrown; a log file that can't be written doesn't replace it.
        /// </summary>
        public void Save()
        {
            try
            {
                // Writes all staged inserts, updates and deletes. Errors other than validation
                // failures pass through unchanged and are not logged.
                _context.SaveChanges();
            }
            catch (DbEntityValidationException ex)
            {
                var outputLines = new List<string>();
                foreach (var eve in ex.EntityValidationErrors)
                {
                    // One header line per failing entity, followed by one line per failing
                    // property.
                    outputLines.Add(string.Format(
                        "{0}: Entity of type \"{1}\" in state \"{2}\" has the following validation errors:"
                        , DateTime.Now, eve.Entry.Entity.GetType().Name, eve.Entry.State));

                    foreach (var ve in eve.ValidationErrors)
                    {
                        outputLines.Add(string.Format("- Property: \"{0}\", Error: \"{1}\""
                            , ve.PropertyName, ve.ErrorMessage));
                    }
                }
                try
                {
                    // Appends to a fixed file path, creating the file if it does not exist.
                    System.IO.File.AppendAllLines(@"C:\errors.txt", outputLines);
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }

                throw ex;
            }
        }

        #region IDisposable Support

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // The context is disposed only on an explicit Dispose, not on a finalizer path.
                if (disposing)
                {                    
                    Debug.WriteLine("UnitOfWork is being disposed");
                    _context.Dispose();                    
                }
            }
            // Set on every path, so later calls do nothing.
            this.disposed = true;
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        private bool disposed = false;
    }
}
