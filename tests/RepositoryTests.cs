/*
 * Exercises the repositories that UnitOfWork exposes, against the shared database. It covers token
 * reads through each query method, writes that stay invisible until Save, and a user whose tokens
 * keep it from being deleted. A fresh UnitOfWork sees only what has been saved. Rows are told
 * apart by Guid-based names and tokens.
 */
using System;
using System.Linq;

using GoodHabbs.Business.Models;
using GoodHabbs.Data.Entities;
using GoodHabbs.Data.Repository.UnitOfWork;
using Xunit;

namespace GoodHabbs.Tests
{
    [Collection("Database")]
    public class RepositoryTests
    {
        /// <summary>
        /// This is the user that database initialization seeds, and the token test hangs its new
        /// token on that row.
        /// </summary>
        private const string SeededUser = "melnozo.evretec@gmail.com";

        [Fact]
        public void TokenReadsFindTheInsertedTokenWithItsUser()
        {
            string authToken = Guid.NewGuid().ToString();
            using (var unitOfWork = new UnitOfWork())
            {
                int userId = unitOfWork.UserRepository.GetFirst(u => u.UserName == SeededUser).Id;
                unitOfWork.TokenRepository.Insert(new Token { UserId = userId, AuthToken = authToken, IssuedOn = DateTime.UtcNow, ExpiresOn = DateTime.UtcNow.AddHours(1) }, false);
                unitOfWork.Save();
            }

            // The token is read back through a second UnitOfWork, so the reads come from the
            // database and not from the first one's tracked objects.
            using (var unitOfWork = new UnitOfWork())
            {
                var tokens = unitOfWork.TokenRepository;
                // "SiteUser" names the navigation property to load with each token, so
                // token.SiteUser is filled in.
                TokenEntity token = tokens.GetWithInclude(t => t.AuthToken == authToken, "SiteUser").Single();
                Assert.Equal(SeededUser, token.SiteUser.UserName);

                Assert.Equal(authToken, tokens.GetByID(token.Id).AuthToken);
                Assert.True(tokens.Exists(token.Id));
                Assert.False(tokens.Exists(-1));
                Assert.Equal(token.Id, tokens.GetSingle(t => t.AuthToken == authToken).Id);
                Assert.Equal(token.Id, tokens.GetMany(t => t.AuthToken == authToken).Single().Id);
                Assert.Equal(token.Id, tokens.GetManyQueryable(t => t.AuthToken == authToken).Single().Id);
                Assert.Contains(tokens.GetAll(), t => t.Id == token.Id);
                Assert.Equal(token.Id, tokens.Get(t => t.AuthToken == authToken).Single().Id);
                // GetFirst with no match throws InvalidOperationException rather than returning
                // null.
                Assert.Throws<InvalidOperationException>(() => tokens.GetFirst(t => t.AuthToken == "no such token"));
            }
        }

        [Fact]
        public void WritesReachTheDatabaseTogetherOnSave()
        {
            string[] names = { "Updated " + Guid.NewGuid(), "By id " + Guid.NewGuid(), "By where " + Guid.NewGuid() };
            using (var unitOfWork = new UnitOfWork())
            {
                foreach (string name in names)
                    unitOfWork.ProductRepository.Insert(new Product { ProductName = name }, false);
                // A separate UnitOfWork finds none of the three names, because the inserts wait in
                // the first one until Save.
                Assert.Empty(new UnitOfWork().ProductRepository.Get(p => names.Contains(p.ProductName)));
                unitOfWork.Save();
            }

            // renamed comes from another UnitOfWork that is then dropped, so the next one receives
            // it only through Update.
            ProductEntity renamed = new UnitOfWork().ProductRepository.GetFirst(p => p.ProductName == names[0]);
            renamed.ProductName = "Renamed " + Guid.NewGuid();
            using (var unitOfWork = new UnitOfWork())
            {
                unitOfWork.ProductRepository.Update(renamed);
                unitOfWork.ProductRepository.Delete(unitOfWork.ProductRepository.GetFirst(p => p.ProductName == names[1]).Id);
                unitOfWork.ProductRepository.Delete(p => p.ProductName == names[2]);
                // Before Save all three original names are still stored, with the rename and both
                // deletes pending.
                Assert.Equal(3, new UnitOfWork().ProductRepository.Get(p => names.Contains(p.ProductName)).Count());
                unitOfWork.Save();
            }

            var products = new UnitOfWork().ProductRepository;
            // After Save none of the original names remain: one row was renamed and two were
            // deleted.
            Assert.Empty(products.Get(p => names.Contains(p.ProductName)));
            Assert.True(products.Exists(renamed.Id));
            Assert.Equal(renamed.ProductName, products.GetByID(renamed.Id).ProductName);
        }

        [Fact]
        public void UserWithTokensCannotBeDeleted()
        {
            string userName = "holder " + Guid.NewGuid();
            int userId;
            using (var unitOfWork = new UnitOfWork())
            {
                // The user is saved first, so that its generated Id can be read back for the
                // token's UserId.
                unitOfWork.UserRepository.Insert(new SiteUser { UserName = userName, Password = "secret" }, false);
                unitOfWork.Save();
                userId = unitOfWork.UserRepository.GetFirst(u => u.UserName == userName).Id;
                unitOfWork.TokenRepository.Insert(new Token { UserId = userId, AuthToken = Guid.NewGuid().ToString() }, false);
                unitOfWork.Save();
            }

            using (var unitOfWork = new UnitOfWork())
            {
                unitOfWork.UserRepository.Delete(userId);
                // Save fails while the user's tokens still point at it, and ThrowsAny accepts any
                // exception type.
                Assert.ThrowsAny<Exception>(() => unitOfWork.Save());
            }

            // The failed Save left the user in place.
            Assert.True(new UnitOfWork().UserRepository.Exists(userId));
        }
    }
}
