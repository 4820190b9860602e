/*
 * Local SQLite store for cached events, view logs and sync details, built on one connection that
 * the platform supplies through DependencyService. Event rows are filled from EventItem objects,
 * which are serialized to JSON, and view-log rows are copied from ViewLogEx objects. The methods
 * do their database work inside a static lock, so every instance shares one serialization point.
 * Because the lock is re-entrant, GetLocalEvent and UpdateEvents can call GetLocalEvents while
 * they already hold it.
 */
using ELBERO.JALBELIO.Common;
using ELBERO.JALBELIO.Helpers;
using ELBERO.JALBELIO.Models;
using ELBERO.JALBELIO.SQLite.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace ELBERO.JALBELIO.SQLite
{
    public class NYFWSQLiteDataBase
    {
        readonly SQLiteConnection db;
        /// <summary>
        /// Static, so instances that each hold their own connection still take turns on the
        /// database.
        /// </summary>
        private static readonly object Locker = new object();

        public NYFWSQLiteDataBase()
        {
            // sqlite-net's CreateTable creates each table only when it is absent, so building the
            // store again keeps the rows already saved.
            db = DependencyService.Get<XamarinForms.SQLite.SQLite.ISQLite>().GetConnection();
            db.CreateTable<EventItemLocal>();
            db.CreateTable<ViewLogLocal>();
            db.CreateTable<DataSyncDetails>();
        }

        public void InsertOrUpdateScheduleSyncInfo(DataSyncDetails model)
        {
            lock (Locker)
            {
                // An empty Id marks a record that has never been stored.
                if (model.Id == Guid.Empty)
                {
                    // The new Id is written back into the caller's object, so passing the same
                    // object in again takes the Update branch.
                    model.Id = Guid.NewGuid();
                    db.Insert(model);
                }
                else
                {
                    db.Update(model);
                }
            }
        }

        public void DeleteAllScheduleSyncInfoLocally()
        {
            lock (Locker)
            {
                db.DeleteAll<DataSyncDetails>();
            }
        }

        public void UpdateEvents(List<EventItem> eventItems)
        {
            // A null or empty list returns without taking the lock.
            if (eventItems == null || !eventItems.Any()) return;

            lock (Locker)
            {
                foreach (var ev in eventItems)
                {
                    // Each pass reloads the whole table. Id is the primary key, so SingleOrDefault
                    // finds at most one row.
                    var eventItemLocal = GetLocalEvents().SingleOrDefault(le => le.Id == ev.Id);
                    var isExists = eventItemLocal != null;
                    // Active and already stored: the row is replaced and keeps its IsMyShow value.
                    // Active and new: it is inserted with IsMyShow false. Inactive and stored: it
                    // is deleted. Inactive and absent: it is skipped.
                    if (ev.IsActive)
                    {
                        if (isExists)
                        {
                            db.Update(SetLocalEventItem(ev, eventItemLocal.IsMyShow));
                        }
                        else
                        {
                            db.Insert(SetLocalEventItem(ev, false));
                        }
                    }
                    else if (isExists)
                    {
                        db.Delete<EventItemLocal>(ev.Id);
                    }
                }
            }
        }

        public void DeleteAllEvents()
        {
            lock (Locker)
            {
                db.DeleteAll<EventItemLocal>();
            }
        }

        /// <summary>
        /// Builds a new row each time. The event's current state goes into EventItemJson, and Id
        /// stays the same, so an Update matches the existing row.
        /// </summary>
        static EventItemLocal SetLocalEventItem(EventItem ev, bool isMyShow)
        {
            return new EventItemLocal
            {
                Id = ev.Id,
                Code = ev.Code,
                IsMyShow = isMyShow,
                EventItemJson = ev.ToSerializeObject()
            };
        }

        public void UpdateLocalEvent(EventItemLocal lev)
        {
            lock (Locker)
            {
                // Update matches on the primary key Id. An Id with no stored row changes nothing.
                db.Update(lev);
            }
        }

        public List<EventItemLocal> GetLocalEvents()
        {
            lock (Locker)
            {
                return db.Table<EventItemLocal>().ToList();
            }
        }

        public EventItemLocal GetLocalEvent(Guid eventId)
        {
            lock (Locker)
            {
                return GetLocalEvents().SingleOrDefault(e => e.Id == eventId);
            }
        }

        public EventItemLocal GetLocalEvent(string code)
        {
            lock (Locker)
            {
                // Code has no unique constraint, so SingleOrDefault throws if two rows share a
                // code and returns null if none does.
                return GetLocalEvents().SingleOrDefault(e => e.Code == code);
            }
        }

        public DataSyncDetails GetDataSyncDetails()
        {
            lock (Locker)
            {
                // Returns null when the table is empty, and only the first row when it holds
                // several.
                return db.Table<DataSyncDetails>().FirstOrDefault();
            }
        }

        public List<ViewLogLocal> GetLocalViewLogs()
        {
            lock (Locker)
            {
                return db.Table<ViewLogLocal>().ToList();
            }
        }

        public void InsertViewExLogsLocally(List<ViewLogEx> viewLogs)
        {
            lock (Locker)
            {
                foreach (var viewLogEx in viewLogs)
                {
                    // Each item is inserted on its own, so one that fails does not stop the rest.
                    InsertViewLogExLocally(viewLogEx);
                }
            }
        }

        public void InsertViewLogExLocally(ViewLogEx item)
        {
            lock (Locker)
            {
                // Any exception, such as a duplicate primary key, is swallowed. The item is not
                // stored and the caller is not told.
                try
                {
                    var viewLog = new ViewLogLocal
                    {
                        Id = item.Id,
                        EntityId = item.EntityId,
                        EntityCode = item.EntityCode,
                        CreatedOn = item.CreatedOn,
                        EntityType = item.EntityType,
                        ApplicationSessionId = item.ApplicationSessionId
                    };
                    db.Insert(viewLog);
                }
                catch (Exception)
                {
                }
            }
        }

        public void DeleteAllViewLogsLocally()
        {
            lock (Locker)
            {
                db.DeleteAll<ViewLogLocal>();
            }
        }

        public void DeleteViewLogLocally(Guid logId)
        {
            lock (Locker)
            {
                // Deletes by primary key. An unknown Id removes nothing.
                db.Delete<ViewLogLocal>(logId);
            }
        }
    }
}
