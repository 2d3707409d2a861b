/*
 * Shared cache of users and teams loaded from the service, used through the Instance singleton.
 * Each list is filled by a background task behind its own one-permit semaphore, so concurrent
 * requests wait for the first load instead of starting another, and later requests answer from the
 * cache. Callbacks run on the loading task's thread for a load and on the caller's thread when
 * cached. Reset, called on sign-out, clears both lists so the next request loads again.
 */
using System;
using System.Collections.Generic;
using Dorribex.Services.Core.Manager;
using Dorribex.Services.Core.Model;
using Dorribex.Services.Core.Service;
using Dorribex.Services.Properties;
using System.Threading.Tasks;
using System.Threading;


namespace Dorribex.Services.Views
{
    public class DataLookup
    {
        private List<User> _users;
        private List<Team> _teams;

        /// <summary>
        /// One permit each: the caller that starts a load holds it until the load finishes, so
        /// other callers block in Wait meanwhile.
        /// </summary>
        private static SemaphoreSlim _semUsers = new SemaphoreSlim(1);
        private static SemaphoreSlim _semTeams = new SemaphoreSlim(1);

        /// <summary>
        /// Set when the user load ends even if it failed, so no new load starts until ResetUsers.
        /// </summary>
        private volatile bool _loadUsersAlreadyRequested = false;

        private static readonly DataLookup _instance = new DataLookup();

        public static DataLookup Instance
        {
            get
            {
                return _instance;
            }
        }

        public IService Service { get; set; }
        public ICredentialManager CredMgr { get; set; }

        /// <summary>
        /// On the first call the permit is held until the load task ends, then released before the
        /// callback, which gets the exception or null. After that each call releases at once and
        /// reports null, whatever the first result was.
        /// </summary>
        private void loadUsers(Action<Exception> action)
        {
            _semUsers.Wait();
            if (!_loadUsersAlreadyRequested)
            {
                Task task = Task.Factory.StartNew(() =>
                    {
                        Exception ex = null;
                        try
                        {
                            _users = Service.GetAthletes();
                        }
                        catch (Exception e)
                        {
                            ex = e;
                        }
                        _loadUsersAlreadyRequested = true;
                        _semUsers.Release();
                        action(ex);
                    });
            }
            else
            {
                _semUsers.Release();
                action(null);
            }
        }

        private void loadTeams(Action action, Action<Exception> onError)
        {
            _semTeams.Wait();
            // If the service call throws, _teams stays null and the next request tries the load
            // again.
            if (_teams == null)
            {
                Task task = Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            List<Team> temp = Service.GetTeams();
                            if (_teams == null)
                                _teams = new List<Team>();
                            //Sort Team
                            temp.Sort((t1, t2) => t1.name.CompareTo(t2.name));
                            _teams.Clear();
                            _teams.AddRange(temp);

                            // Builds a team named by Resources.All, inserted at index 0 after
                            // sorting, holding every distinct member across teams, matched by
                            // resource_uri and sorted by first name. Example: teams Red [Ann, Bo]
                            // and Blue [Bo, Cy] give [All [Ann, Bo, Cy], Blue, Red].
                            Team t = new Team();
                            t.name = Resources.All;
                            //Add all team members
                            List<User> allMember = new List<User>();
                            foreach (Team tm in temp)
                                foreach (User u in tm.members)
                                {
                                    if (allMember.Find(m => m.resource_uri.Equals(u.resource_uri)) == null)
                                    {
                                        allMember.Add(u);
                                    }
                                }
                            //Sort All
                            allMember.Sort((m1, m2) =>
                                {
                                    return m1.first_name.CompareTo(m2.first_name);
                                });
                            t.members = allMember;
                            _teams.Insert(0, t);
                        }
                        catch (Exception ex)
                        {
                            _semTeams.Release();
                            onError(ex);
                            return;
                        }
                        // Outside the try, so a failing callback neither releases the semaphore
                        // twice nor reaches onError.
                        _semTeams.Release();
                        action();
                    });
            }
            else
            {
                _semTeams.Release();
                action();
            }
        }

        public void GetTeams(Action<List<Team>> onComplete, Action<Exception> onError)
        {
            loadTeams(() => {  onComplete(_teams); },
                (ex) => { onError(ex); });
        }

        /// <summary>
        /// Loads users if needed, then looks the ID up; the exception from the first load, if any,
        /// is passed along with the result.
        /// </summary>
        public void FindUserById(uint userId, Action<User, Exception> action)
        {
            loadUsers((ex) =>
                {
                    User user = FindUserById(userId);
                    action(user, ex);
                });
        }

        /// <summary>
        /// The signed-in user is matched first and is found even before users are loaded; otherwise
        /// null is returned until the list exists, or when no user has the ID.
        /// </summary>
        public User FindUserById(uint userId)
        {
            if (CredMgr.CurrentUser != null)
                if (userId == CredMgr.CurrentUser.id)
                    return CredMgr.CurrentUser;
            User user = null; 
            if (_users == null)
                return null;
            user = _users.Find((u)=>u.id == userId);
            return user;
        }

        public void Reset()
        {
            ResetUsers();
            ResetTeams();

        }

        /// <summary>
        /// Clearing the flag as well lets the next request load users again.
        /// </summary>
        public void ResetUsers()
        {
            _users = null;
            _loadUsersAlreadyRequested = false;
        }

        public void ResetTeams()
        {
            _teams = null;
        }

        public bool AreUsersLoaded()
        {
            return _users != null;
        }

    }
}
