/*
 * Keeps one process-wide manager for formula and forward-curve repositories. Each kind has an
 * editable local structured repository plus a "Recent" and a "Frequent" list, all stored as XML
 * files in the add-in data folder. Remote or file-based repositories are tracked in two
 * dictionaries keyed by the same Uri. LoadRepositorySources reads the saved Uri list and calls
 * AddRepository for each entry. AddRepository registers a placeholder and calls
 * DownloadRepository, which either parses a local file at once or starts a WebClient download
 * whose completion merges the result through ParseRepository and AddRepoToCollection. Load-failure
 * flags stop the save methods from overwriting a local file that could not be read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Net;
using System.IO;
using System.Windows.Forms;
using UI.Common.Data;
using UI.Common.Data.Interfaces;

namespace CommonUtility
{
    public class RepositoryManager
    {
        #region fields

        /// <summary>
        /// Created on first access of Instance and reused for the rest of the process.
        /// </summary>
        private static RepositoryManager instance = null;
        /// <summary>
        /// Guards only the creation of the single instance in Instance; repository state uses
        /// repositoryLock instead.
        /// </summary>
        private static readonly object padlock = new object();
        /// <summary>
        /// Taken by AddRepository, RemoveRepository, DownloadRepository, ParseRepository and the
        /// download completion handler around changes to Repositories and RepositorySources. C#
        /// locks are re-entrant, so the nested path AddRepository to DownloadRepository to
        /// ParseRepository on one thread does not deadlock.
        /// </summary>
        private static readonly object repositoryLock = new object();
        /// <summary>
        /// Written as the Version attribute of the Paths root by SaveRepositorySources.
        /// LoadRepositorySources parses it, so a missing or malformed value makes that load return
        /// false.
        /// </summary>
        private static Version RepositoryPathsVersion = new Version(0, 9, 9, 9);
        #endregion fields

        /// <summary>
        /// Raised with a one-element list whenever a Uri not yet in RepositorySources is added,
        /// from AddRepository or AddRepoToCollection.
        /// </summary>
        public event Action<IEnumerable<RepositorySource>> RepositorySourcesAdded;
        /// <summary>
        /// The null check avoids a NullReferenceException when nobody has subscribed; the two other
        /// Fire methods follow the same pattern.
        /// </summary>
        protected void FireRepositorySourcesAdded(IEnumerable<RepositorySource> addedSources)
        {
            if (this.RepositorySourcesAdded != null)
                this.RepositorySourcesAdded(addedSources);
        }
        /// <summary>
        /// Raised by RemoveRepository only when the Uri was actually registered, carrying the
        /// removed source object.
        /// </summary>
        public event Action<IEnumerable<RepositorySource>> RepositorySourcesDeleted;
        protected void FireRepositorySourcesDeleted(IEnumerable<RepositorySource> deletedSources)
        {
            if (this.RepositorySourcesDeleted != null)
                this.RepositorySourcesDeleted(deletedSources);
        }

        public event Action<IEnumerable<RepositorySource>> RepositorySourcesEdited;
        protected void FireRepositorySourcesEdited(IEnumerable<RepositorySource> editedSources)
        {
            if (this.RepositorySourcesEdited != null)
                this.RepositorySourcesEdited(editedSources);
        }

        /// <summary>
        /// Backing value for MaxRecent; the setter only stores it.
        /// </summary>
        private int myMaxRecent;
        private int myMaxFrequent;
        /// <summary>
        /// Set true when reading LocalFormulas.fsr throws while the file exists. While true,
        /// SaveLocalFormulaRepository and SaveFormulaRepository skip writing the local formula
        /// file. A later successful load resets it.
        /// </summary>
        private bool myLocalFormulaLoadFailed;
        /// <summary>
        /// Forward-curve counterpart of myLocalFormulaLoadFailed, checked by
        /// SaveLocalForwardCurveRepository and SaveForwardCurveRepository.
        /// </summary>
        private bool myLocalForwardCurveLoadFailed;

        /// <summary>
        /// Builds every container before any file is read, because the local loaders fill the
        /// existing LocalFormulaRepository and LocalForwardCurveRepository objects rather than
        /// creating new ones. The Recent and Frequent lists start empty with fresh Guid IDs. They
        /// are read from disk only when their own Load methods are called, or replaced during
        /// legacy conversion.
        /// </summary>
        private RepositoryManager()
        {
            this.Repositories = new Dictionary<Uri, StructuredRepository>();
            this.RepositorySources = new Dictionary<Uri, RepositorySource>();

            //Local formula repository-------------
            this.LocalFormulaRepository = new StructuredRepository();
            this.LocalFormulaRepository.IsReadonly = false;

            this.FrequentFormula = new FrequentFormulaRepository();
            this.FrequentFormula.ID = Guid.NewGuid().ToString();
            this.FrequentFormula.IsReadonly = true;
            this.FrequentFormula.Name = "Frequent";

            this.RecentFormula = new RecentFormulaRepository();
            this.RecentFormula.ID = Guid.NewGuid().ToString();
            this.RecentFormula.IsReadonly = true;
            this.RecentFormula.Name = "Recent";

            //forward curves repository
            this.LocalForwardCurveRepository = new StructuredRepository();
            this.LocalForwardCurveRepository.IsReadonly = false;

            // Forward curves reuse the formula list types; the two kinds are told apart by the
            // type string passed when adding ("TSShortCurve" here, "TSFormulaShort" for formulas).
            this.FrequentForwardCurve = new FrequentFormulaRepository();
            this.FrequentForwardCurve.ID = Guid.NewGuid().ToString();
            this.FrequentForwardCurve.IsReadonly = true;
            this.FrequentForwardCurve.Name = "Frequent";

            this.RecentForwardCurve = new RecentFormulaRepository();
            this.RecentForwardCurve.ID = Guid.NewGuid().ToString();

            this.RecentForwardCurve.IsReadonly = true;
            this.RecentForwardCurve.Name = "Recent";

            // Both loads run inside the padlock held by Instance, so the first caller of Instance
            // waits for this file I/O.
            this.LoadLocalFormulaRepository();
            this.LoadLocalForwardCurveRepository();
        }

        /// <summary>
        /// Locks on every access, not only the first, so two threads that race on first use still
        /// get one manager.
        /// </summary>
        public static RepositoryManager Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new RepositoryManager();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Holds the downloaded repository content for each source. AddRepository and
        /// RemoveRepository add and remove the same key in both dictionaries together.
        /// </summary>
        public Dictionary<Uri, StructuredRepository> Repositories { get; private set; }
        /// <summary>
        /// Status and description for each registered Uri. Its keys are the list that
        /// SaveRepositorySources writes and that UpdateRepositories refreshes.
        /// </summary>
        public Dictionary<Uri, RepositorySource> RepositorySources { get; private set; }

        public StructuredRepository LocalFormulaRepository { get; private set; }
        public FrequentFormulaRepository FrequentFormula { get; private set; }
        public RecentFormulaRepository RecentFormula { get; private set; }


        public StructuredRepository LocalForwardCurveRepository { get; private set; }
        public FrequentFormulaRepository FrequentForwardCurve { get; private set; }
        public RecentFormulaRepository RecentForwardCurve { get; private set; }



        private SortedDictionary<DateTime, List<string>> myIDsByDate { get; set; }

        #region Local file paths

        /// <summary>
        /// Each path property recomputes its path from the add-in data folder on every access; this
        /// one holds the list of repository Uris.
        /// </summary>
        private string myRepositorySourcesPath
        {
            get
            {
                return Path.Combine(Constants.GetAddinFolderPath(Constants.FolderType.Data), "RepositoryPaths.xml");
            }
        }

        /// <summary>
        /// Holds the serialized local formula repository written by SaveRepository, despite the
        /// .fsr extension.
        /// </summary>
        private string myLocalFormulaRepositoryPath
        {
            get
            {
                return Path.Combine(Constants.GetAddinFolderPath(Constants.FolderType.Data), "LocalFormulas.fsr");
            }
        }

        private string myRecentFormulaPath
        {
            get
            {

                return Path.Combine(Constants.GetAddinFolderPath(Constants.FolderType.Data), "RecentFormulas.xml");
            }
        }

        private string myFrequentFormulaPath
        {
            get
            {
                return Path.Combine(Constants.GetAddinFolderPath(Constants.FolderType.Data), "FrequentFormulas.xml");

            }
        }

        private string myLocalForwardCurveRepositoryPath
        {
            get
            {

                return Path.Combine(Constants.GetAddinFolderPath(Constants.FolderType.Data), "LocalForwardCurve.fsr");

            }
        }
        private string myRecentForwardCurvePath
        {
            get
            {

                return Path.Combine(Constants.GetAddinFolderPath(Constants.FolderType.Data), "RecentForwardCurve.xml");

            }
        }
        private string myFrequentForwardCurvePath
        {
            get
            {
                return Path.Combine(Constants.GetAddinFolderPath(Constants.FolderType.Data), "FrequentForwardCurve.xml");

            }
        }

        /// <summary>
        /// Old single-file format that LoadLocalFormulaRepository converts and then deletes when
        /// LocalFormulas.fsr is absent.
        /// </summary>
        private string myLegacyRepositoryPath
        {
            get
            {
                return Path.Combine(Constants.GetAddinFolderPath(Constants.FolderType.Data), "FormulaManager.xml");
            }
        }

        #endregion

        /// <summary>
        /// False while DownloadRepository runs and set back to true in its finally block, even
        /// after an error. For an http download it becomes true as soon as the request is started,
        /// not when the content arrives.
        /// </summary>
        public bool IsInValidState { get; private set; }

        /// <summary>
        /// Runs when a WebClient download finishes; UserState carries the Uri that
        /// DownloadRepository passed as the token. On failure it builds an Error-status source with
        /// no repository, so AddRepoToCollection clears the content of the existing placeholder
        /// repository.
        /// </summary>
        private void myWebClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            lock (repositoryLock)
            {
                // A source removed while its download was running is not added back.
                if (!this.RepositorySources.ContainsKey(e.UserState as Uri)) return;

                if (e.Error == null)
                {
                    ParseRepository(e.Result, e.UserState as Uri);

                }
                else
                {
                    RepositorySource source = new RepositorySource();
                    source.Path = e.UserState as Uri;
                    source.Description = string.Empty;
                    source.IsReadonly = true;
                    source.Status = RepositoryStatus.Error;
                    AddRepoToCollection(e.UserState as Uri, null, source);
                }
            }


        }



        /// <summary>
        /// Returns null for any string the Uri constructor rejects, such as null or the relative
        /// path "data/repo.xml". An absolute path like "C:\repo.fsr" becomes a file Uri, which
        /// DownloadRepository then reads directly. All string overloads treat null as "do nothing".
        /// </summary>
        public static Uri TryCreateUri(string uri)
        {
            try
            {

                return new Uri(uri);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Turns downloaded or file text into a read-only repository and merges it into the
        /// collections. Null text or a null Uri returns without changing anything. On a deserialize
        /// failure the source is marked Error with description "Error", and a null repository is
        /// passed on.
        /// </summary>
        private void ParseRepository(string xml, Uri uri)
        {
            lock (repositoryLock)
            {                
                //check null
                RepositorySource repositorySource = new RepositorySource();
                if (xml == null) return;

                //check the source is existing
                if (uri == null) return;



                StructuredRepository repository;
                RepositorySource source;

                try
                {
                    repository = StructuredRepository.Deserialize(xml);
                    repository.IsReadonly = true;
                    source = new RepositorySource();
                    // The repository's own Name becomes the description shown for the source.
                    source.Description = repository.Name;
                    source.Path = uri;
                    source.IsReadonly = true;
                    source.Status = RepositoryStatus.OK;
                }
                catch
                {
                    repository = null;
                    source = new RepositorySource();
                    source.Path = uri;
                    source.Description = "Error";
                    source.IsReadonly = true;
                    source.Status = RepositoryStatus.Error;
                }

                AddRepoToCollection(uri, repository, source);
            }
        }

        /// <summary>
        /// Merges a parse result into existing entries instead of replacing them, so the source and
        /// repository objects already registered by AddRepository keep their identity. For an
        /// existing source only Description, IsReadonly and Status change; Path stays as
        /// registered. A Uri not yet present is added and announced through RepositorySourcesAdded.
        /// </summary>
        private void AddRepoToCollection(Uri uri, StructuredRepository repo, RepositorySource repoSource)
        {
            RepositorySource existingRepoSource;

            if (this.RepositorySources.TryGetValue(uri, out existingRepoSource))
            {
                existingRepoSource.Description = repoSource.Description;
                existingRepoSource.IsReadonly = repoSource.IsReadonly;
                existingRepoSource.Status = repoSource.Status;
            }
            else
            {
                this.RepositorySources.Add(uri, repoSource);
                this.FireRepositorySourcesAdded(new List<RepositorySource> { repoSource });
            }

            StructuredRepository existingRepository;
            if (this.Repositories.TryGetValue(uri, out existingRepository))
            {
                existingRepository.IsReadonly = existingRepoSource.IsReadonly;
                // A null repo means the download or parse failed. The existing repository keeps
                // its object but gets the error description as its name and no formulas.
                if (repo == null)
                {
                    existingRepository.Name = repoSource.Description;
                    existingRepository.SetFormulas(null, null);
                }
                else
                {
                    // Takes the formulas and the structure of the freshly parsed repository into
                    // the existing object that callers already hold.
                    existingRepository.Name = repoSource.Description;
                    existingRepository.SetFormulas(repo.GetFormulas(null),
                        repo.Structure.GetStructureCopy());
                }
            }
            else
            {
                // Stores the parsed repository as is, which is null when parsing failed.
                this.Repositories.Add(uri, repo);
            }
        }

        /// <summary>
        /// Fills LocalFormulaRepository from LocalFormulas.fsr, creating an empty file first if
        /// needed. If the new file is absent but FormulaManager.xml exists, this call only converts
        /// the legacy file and returns. The converted items reach LocalFormulaRepository only when
        /// this method runs again and reads the new file.
        /// </summary>
        public void LoadLocalFormulaRepository()
        {
            //convert OldRepository into new one
            if (!System.IO.File.Exists(this.myLocalFormulaRepositoryPath) &&
                System.IO.File.Exists(this.myLegacyRepositoryPath))
            {
                // Any exception in the conversion is swallowed. If it happens before the delete,
                // the legacy file stays and conversion is tried again on the next load.
                string xml = null;
                try
                {
                    xml = File.ReadAllText(this.myLegacyRepositoryPath);
                    if (xml != null)
                    {
                        FrequentFormulaRepository frequent;
                        RecentFormulaRepository recent;
                        StructuredRepository converted = this.LoadLegacyRepository(xml, out frequent, out recent);
                        // Null means the legacy XML could not be read as SidebarData. The local
                        // repository gets a new ID and the default name, but nothing is written
                        // and the legacy file is left in place.
                        if (converted == null)
                        {
                            this.LocalFormulaRepository.ID = System.Guid.NewGuid().ToString();
                            this.LocalFormulaRepository.Name = FORMULA_REPOSITORY_NAME;
                            return;
                        }
                        // Replaces the Recent and Frequent objects made in the constructor with
                        // the converted ones and writes them to their own files.
                        this.FrequentFormula = frequent;
                        this.RecentFormula = recent;
                        this.SaveFrequentFormula();
                        this.SaveRecentFormula();
                        converted.Name = FORMULA_REPOSITORY_NAME;
                        converted.ID = System.Guid.NewGuid().ToString();
                        this.SaveRepository(converted, myLocalFormulaRepositoryPath);
                        // Deleted only after the converted repository has been saved, so a failed
                        // save keeps the legacy data.
                        System.IO.File.Delete(this.myLegacyRepositoryPath);
                    }
                }
                catch
                {
                }
                return;
            }

            try
            {
                // Reset before reading so that a successful reload lets the save methods write
                // again.
                this.myLocalFormulaLoadFailed = false;
                // With no file yet, an empty repository with a new ID is saved first so the read
                // below always finds a file.
                if (!System.IO.File.Exists(this.myLocalFormulaRepositoryPath))
                {
                    this.LocalFormulaRepository.ID = System.Guid.NewGuid().ToString();
                    this.LocalFormulaRepository.Name = FORMULA_REPOSITORY_NAME;
                    this.SaveLocalFormulaRepository();
                }
                string xml = File.ReadAllText(this.myLocalFormulaRepositoryPath);

                if (xml != null)
                {
                    // Parses into a separate repository, then copies its name, ID, formulas and
                    // structure into the long-lived LocalFormulaRepository object.
                    StructuredRepository repo = StructuredRepository.Deserialize(xml);
                    this.LocalFormulaRepository.Name = repo.Name;
                    this.LocalFormulaRepository.ID = repo.ID;
                    var formulas = repo.GetFormulas(null);
                    var structure = repo.Structure.GetStructureCopy();
                    // Collects directories at every depth, not only the top level, so renaming a
                    // nested folder also triggers a save.
                    var allSubItems = AllSubItems(structure.OfType<DirectoryItem>().ToList());
                    if (allSubItems != null)
                        foreach (var dir in allSubItems)
                            dir.DefinitionChanged += localRepositoryItem_DefinitionChanged;

                    // Each formula's definition or description change re-saves the whole local
                    // formula file through the handlers below.
                    foreach (var formula in formulas)
                    {
                        formula.DefinitionChanged += localRepositoryItem_DefinitionChanged;
                        formula.DescriptionChanged += localRepositoryItem_DescriptionChanged;
                    }
                    // GetFormulas is given a one-element type list, "TSFormulaShort", when filling
                    // the local repository, while the handler loop above was given null.
                    this.LocalFormulaRepository.SetFormulas(repo.GetFormulas(new List<string>() { "TSFormulaShort" }), repo.Structure.GetStructureCopy());
                }

            }
            catch
            {
                // An existing file that cannot be read is kept rather than overwritten by the empty library.
                this.myLocalFormulaLoadFailed = System.IO.File.Exists(this.myLocalFormulaRepositoryPath);
            }

        }

        /// <summary>
        /// Forward-curve counterpart of LoadLocalFormulaRepository, without the legacy conversion
        /// step. It uses the "TSShortCurve" type list for both GetFormulas calls, and its handlers
        /// re-save LocalForwardCurve.fsr.
        /// </summary>
        public void LoadLocalForwardCurveRepository()
        {
            try
            {
                this.myLocalForwardCurveLoadFailed = false;
                if (!System.IO.File.Exists(this.myLocalForwardCurveRepositoryPath))
                {
                    // Creates and saves an empty named repository when no file exists yet, so the
                    // read that follows has content.
                    this.LocalForwardCurveRepository.ID = System.Guid.NewGuid().ToString();
                    this.LocalForwardCurveRepository.Name = FORWARD_CURVE_NAME;
                    this.SaveLocalForwardCurveRepository();
                }
                string xml = File.ReadAllText(this.myLocalForwardCurveRepositoryPath);

                if (xml != null)
                {
                    StructuredRepository repo = StructuredRepository.Deserialize(xml);
                    this.LocalForwardCurveRepository.Name = repo.Name;
                    this.LocalForwardCurveRepository.ID = repo.ID;
                    var formulas = repo.GetFormulas(new List<string>() { "TSShortCurve" });
                    var structure = repo.Structure.GetStructureCopy();
                    var allSubItems = AllSubItems(structure.OfType<DirectoryItem>().ToList());
                    if (allSubItems != null)
                        foreach (var dir in allSubItems)
                            dir.DefinitionChanged += localForwardCurveRepositoryItem_DefinitionChanged;

                    foreach (var formula in formulas)
                    {
                        formula.DefinitionChanged += localForwardCurveRepositoryItem_DefinitionChanged;
                        formula.DescriptionChanged += localForwardCurveRepositoryItem_DescriptionChanged;
                    }
                    this.LocalForwardCurveRepository.SetFormulas(repo.GetFormulas(new List<string>() { "TSShortCurve" }), repo.Structure.GetStructureCopy());
                }

            }
            catch
            {
                // An existing file that cannot be read is kept rather than overwritten by the empty library.
                this.myLocalForwardCurveLoadFailed = System.IO.File.Exists(this.myLocalForwardCurveRepositoryPath);
            }

        }

        /// <summary>
        /// Flattens a directory tree depth-first, each parent before its children. For example, A
        /// with children B and C, where B holds D, yields A, B, D, C. Empty input gives an empty
        /// list, and each directory's SubDirectories must be a list, possibly empty, for the
        /// recursion to run.
        /// </summary>
        public List<DirectoryItem> AllSubItems(List<DirectoryItem> directories)
        {
            List<DirectoryItem> subItems = new List<DirectoryItem>();

            foreach (var dir in directories)
            {
                subItems.Add(dir);
                subItems.AddRange(this.AllSubItems(dir.SubDirectories));
            }

            return subItems;
        }


        /// <summary>
        /// All four handlers ignore their arguments and rewrite the whole file. Every single edit
        /// costs a full save, skipped only while the matching load-failed flag is set.
        /// </summary>
        private void localRepositoryItem_DescriptionChanged(RepositoryItem item, string description)
        {
            this.SaveLocalFormulaRepository();
        }

        private void localRepositoryItem_DefinitionChanged(RepositoryItem item, string definition)
        {
            this.SaveLocalFormulaRepository();
        }

        private void localForwardCurveRepositoryItem_DescriptionChanged(RepositoryItem item, string description)
        {
            this.SaveLocalForwardCurveRepository();
        }

        private void localForwardCurveRepositoryItem_DefinitionChanged(RepositoryItem item, string definition)
        {
            this.SaveLocalForwardCurveRepository();
        }


        /// <summary>
        /// Converts the old SidebarData XML. Each FavouritesCategory that is neither history nor
        /// favorites becomes a top-level directory of "TSFormulaShort" formulas. Each FavStatItem
        /// feeds the frequent list by its Count and the recent list by its Timestamp. Any exception
        /// returns null and discards everything built so far; the out lists are already assigned
        /// before the try, so they are non-null either way.
        /// </summary>
        private StructuredRepository LoadLegacyRepository(string oldRepoXML, out FrequentFormulaRepository frequent, out RecentFormulaRepository recent)
        {
            StructuredRepository res = new StructuredRepository();
            res.ID = System.Guid.NewGuid().ToString();
            frequent = new FrequentFormulaRepository();
            frequent.Name = "Frequent";
            frequent.ID = Guid.NewGuid().ToString();
            recent = new RecentFormulaRepository();
            recent.Name = "Recent";
            recent.ID = Guid.NewGuid().ToString();
            try
            {
                XDocument doc = XDocument.Parse(oldRepoXML);
                XElement root = doc.Element("SidebarData");

                //non z-categories
                XElement categories = root.Element("Folders");
                if (categories != null)
                {
                    foreach (XElement cat in categories.Elements("FavouritesCategory"))
                    {
                        XElement favorites = cat.Element("FavItems");

                        // Boolean.Parse throws when either attribute is missing, so one such
                        // category makes the whole conversion return null.
                        bool isHistory = Boolean.Parse(cat.Attribute("IsHistory").Value);
                        bool isFavorites = Boolean.Parse(cat.Attribute("IsFavorites").Value);


                        bool isZCategory = isHistory || isFavorites;


                        if (!isZCategory)
                        {
                            DirectoryItem directory = new DirectoryItem();
                            // The category's Text element becomes the directory name; a missing
                            // Text or FavItems element also aborts the conversion.
                            directory.Definition = cat.Element("Text").Value;
                            directory.ID = System.Guid.NewGuid().ToString();
                            res.Structure.AddRepositoryStructureItem(directory, null);

                            foreach (XElement favorite in favorites.Elements("FavouriteLeaf"))
                            {
                                string definition = favorite.Element("FormulaText").Value;
                                string description = favorite.Element("FormulaName").Value;
                                string ID = Guid.NewGuid().ToString();
                                FormulaItem item = new FormulaItem();
                                item.Definition = definition;
                                item.Description = description;

                                item.ID = ID;
                                item.FormulaType = "TSFormulaShort";
                                res.AddFormula(item, directory);


                            }
                        }
                    }
                }

                //now populate frequently used and recently used
                XElement statistics = root.Element("FavoritesStatistics");
                if (statistics != null)
                {
                    foreach (var favFormula in statistics.Elements("FavStatItem"))
                    {
                        int times;
                        var timesAttribute = favFormula.Attribute("Count");
                        // A missing Count counts as one use.
                        if (timesAttribute == null)
                            times = 1;
                        else
                            times = Int32.Parse(timesAttribute.Value);

                        double date;
                        XAttribute dateAttribute = favFormula.Attribute("Timestamp");
                        // A missing Timestamp becomes OLE Automation date 0. That is a valid
                        // DateTime, not MinValue, so the item is still added to the recent list.
                        if (dateAttribute == null)
                            date = 0;
                        else
                            date = Double.Parse(dateAttribute.Value);

                        var name = favFormula.Element("Name");
                        // Entries without a Name or Text element are skipped rather than failing
                        // the conversion.
                        if (name == null) continue;
                        var def = favFormula.Element("Text");
                        if (def == null) continue;
                        string nameVal = name.Value;
                        string defVal = def.Value;
                        // Replays the use count. Count="3" calls AddFrequent three times, while 0
                        // or a negative count adds nothing but still adds a recent entry.
                        for (int i = 0; i < times; i++)
                            frequent.AddFrequent(defVal, nameVal, "TSFormulaShort");

                        DateTime dt = DateTime.MinValue;
                        try
                        {
                            // FromOADate throws ArgumentException for values outside its supported
                            // range, such as 1e10; such entries are dated 300 days before now
                            // instead.
                            dt = DateTime.FromOADate(date);
                        }
                        catch
                        {
                            //set 300 days ago
                            dt = System.DateTime.Now - new TimeSpan(300, 0, 0, 0, 0);
                        }

                        if (dt != DateTime.MinValue)
                            recent.AddRecent(dt, defVal, nameVal, "TSFormulaShort");
                    }





                }
            }
            catch { return null; }

            return res;
        }

        /// <summary>
        /// Writes the frequent, recent and local forward-curve files in turn. The local file is
        /// skipped when it failed to load, so its unread content is not replaced. Exceptions from a
        /// write propagate to the caller.
        /// </summary>
        public void SaveForwardCurveRepository()
        {
            this.SaveRepository(this.FrequentForwardCurve, this.myFrequentForwardCurvePath);
            this.SaveRepository(this.RecentForwardCurve, this.myRecentForwardCurvePath);
            if (!this.myLocalForwardCurveLoadFailed)
                this.SaveRepository(this.LocalForwardCurveRepository, this.myLocalForwardCurveRepositoryPath);
        }

        /// <summary>
        /// Called by the item change handlers; it writes nothing while the local formula file is
        /// marked as unreadable.
        /// </summary>
        public void SaveLocalFormulaRepository()
        {
            if (this.myLocalFormulaLoadFailed) return;
            this.SaveRepository(this.LocalFormulaRepository, this.myLocalFormulaRepositoryPath);

        }

        /// <summary>
        /// Formula counterpart of SaveForwardCurveRepository, writing recent before frequent.
        /// </summary>
        public void SaveFormulaRepository()
        {
            this.SaveRepository(this.RecentFormula, this.myRecentFormulaPath);
            this.SaveRepository(this.FrequentFormula, this.myFrequentFormulaPath);
            if (!this.myLocalFormulaLoadFailed)
                this.SaveRepository(this.LocalFormulaRepository, this.myLocalFormulaRepositoryPath);
        }

        public void SaveLocalForwardCurveRepository()
        {
            if (this.myLocalForwardCurveLoadFailed) return;
            this.SaveRepository(this.LocalForwardCurveRepository, this.myLocalForwardCurveRepositoryPath);
        }

        /// <summary>
        /// The three overloads behave the same: each places its repository's Serialize() result as
        /// the root of a new document and overwrites the file at path. Nothing is caught, so I/O
        /// errors reach the caller, including the swallowing catch blocks of the Load methods.
        /// </summary>
        public void SaveRepository(StructuredRepository repositoryToSave, string path)
        {
            XDocument newDoc = new XDocument();
            newDoc.Add(repositoryToSave.Serialize());
            newDoc.Save(path);

        }
        public void SaveRepository(FrequentFormulaRepository repositoryToSave, string path)
        {

            XDocument newDoc = new XDocument();
            newDoc.Add(repositoryToSave.Serialize());
            newDoc.Save(path);

        }
        public void SaveRepository(RecentFormulaRepository repositoryToSave, string path)
        {

            XDocument newDoc = new XDocument();
            newDoc.Add(repositoryToSave.Serialize());
            newDoc.Save(path);

        }

        /// <summary>
        /// Records a use with the fixed type "TSFormulaShort" and rewrites the frequent formula
        /// file straight away.
        /// </summary>
        public void AddFrequentFormula(string definition, string description)
        {
            this.FrequentFormula.AddFrequent(definition, description, "TSFormulaShort");
            this.SaveFrequentFormula();

        }

        /// <summary>
        /// Only stores the value; assigning the current value again is a no-op.
        /// </summary>
        public int MaxRecent
        {

            get
            {
                return this.myMaxRecent;
            }
            set
            {
                if (this.myMaxRecent != value)
                {
                    this.myMaxRecent = value;


                }
            }
        }
        public int MaxFrequent
        {
            get
            {
                return this.myMaxFrequent;
            }
            set
            {
                if (this.myMaxFrequent != value)
                {
                    this.myMaxFrequent = value;

                }
            }
        }

        public bool ShowSymbolsDescription
        {
            get;
            set;
        }

        public bool ShowSearchAutosuggest
        {
            get;
            set;
        }

        #region C/R/U repository items

        /// <summary>
        /// Inserts into the given repository at index under parent. It hooks the local formula save
        /// handlers, so later edits of the item rewrite LocalFormulas.fsr, whatever repository is
        /// passed.
        /// </summary>
        public void InsertRepoItem(StructuredRepository repository, RepositoryItem itemToAdd, DirectoryItem parent, int index)
        {
            repository.InsertRepositoryItem(itemToAdd, parent, index);
            if (itemToAdd is FormulaItem)
            {
                (itemToAdd as FormulaItem).DefinitionChanged += this.localRepositoryItem_DefinitionChanged;
                (itemToAdd as FormulaItem).DescriptionChanged += this.localRepositoryItem_DescriptionChanged;
            }
            else if (itemToAdd is DirectoryItem)
            {
                (itemToAdd as DirectoryItem).DefinitionChanged += this.localRepositoryItem_DefinitionChanged;
            }
        }

        #endregion

        public void SaveFrequentFormula()
        {
            this.SaveRepository(this.FrequentFormula, myFrequentFormulaPath);

        }
        /// <summary>
        /// Replaces FrequentFormula with the content of its file, writing the current empty list
        /// first when no file exists. On any exception the current object is kept unchanged.
        /// </summary>
        public void LoadFrequentFormula()
        {
            try
            {
                //if the file does not exist - we need to create an empty one
                if (!System.IO.File.Exists(this.myFrequentFormulaPath))
                {
                    this.FrequentFormula.ID = Guid.NewGuid().ToString();
                    this.FrequentFormula.Name = "Frequent";
                    this.SaveFrequentFormula();

                }
                string xml = File.ReadAllText(this.myFrequentFormulaPath);

                this.FrequentFormula = FrequentFormulaRepository.Deserialize(xml);

                // The ID and name stored in the file are overwritten on every load, so each
                // session gets a new ID.
                this.FrequentFormula.ID = Guid.NewGuid().ToString();
                this.FrequentFormula.Name = "Frequent";

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Adds with type "TSFormulaShort" and rewrites the recent formula file at once.
        /// </summary>
        public void AddRecentFormula(DateTime dateTime, string definition, string description)
        {
            this.RecentFormula.AddRecent(dateTime, definition, description, "TSFormulaShort");
            this.SaveRecentFormula();

        }
        public void SaveRecentFormula()
        {
            this.SaveRepository(this.RecentFormula, myRecentFormulaPath);

        }
        /// <summary>
        /// Same flow as LoadFrequentFormula, for RecentFormula and its file.
        /// </summary>
        public void LoadRecentFormula()
        {
            try
            {
                //if the file does not exist - we need to create an empty one
                if (!System.IO.File.Exists(this.myRecentFormulaPath))
                {
                    this.RecentFormula.ID = Guid.NewGuid().ToString();
                    this.RecentFormula.Name = "Recent";
                    this.SaveRecentFormula();

                }
                string xml = File.ReadAllText(this.myRecentFormulaPath);

                this.RecentFormula = RecentFormulaRepository.Deserialize(xml);
                this.RecentFormula.ID = Guid.NewGuid().ToString();
                this.RecentFormula.Name = "Recent";


            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Forward-curve variant of AddFrequentFormula, tagging entries "TSShortCurve".
        /// </summary>
        public void AddFrequentForwardCurve(string definition, string description)
        {
            this.FrequentForwardCurve.AddFrequent(definition, description, "TSShortCurve");
            this.SaveFrequentForwardCurve();

        }
        public void SaveFrequentForwardCurve()
        {
            this.SaveRepository(this.FrequentForwardCurve, myFrequentForwardCurvePath);

        }
        /// <summary>
        /// Same flow as LoadFrequentFormula, for FrequentForwardCurve and its file.
        /// </summary>
        public void LoadFrequentForwardCurve()
        {
            try
            {
                //if the file does not exist - we need to create an empty one
                if (!System.IO.File.Exists(this.myFrequentForwardCurvePath))
                {
                    this.FrequentForwardCurve.ID = Guid.NewGuid().ToString();
                    this.FrequentForwardCurve.Name = "Frequent";
                    this.SaveFrequentForwardCurve();

                }
                string xml = File.ReadAllText(this.myFrequentForwardCurvePath);

                this.FrequentForwardCurve = FrequentFormulaRepository.Deserialize(xml);

                this.FrequentForwardCurve.ID = Guid.NewGuid().ToString();
                this.FrequentForwardCurve.Name = "Frequent";

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Forward-curve variant of AddRecentFormula, tagging entries "TSShortCurve".
        /// </summary>
        public void AddRecentForwardCurve(DateTime dateTime, string definition, string description)
        {
            this.RecentForwardCurve.AddRecent(dateTime, definition, description, "TSShortCurve");
            this.SaveRecentForwardCurve();

        }
        public void SaveRecentForwardCurve()
        {
            this.SaveRepository(this.RecentForwardCurve, myRecentForwardCurvePath);

        }
        /// <summary>
        /// Same flow as LoadRecentFormula, for RecentForwardCurve and its file.
        /// </summary>
        public void LoadRecentForwardCurve()
        {
            try
            {
                //if the file does not exist - we need to create an empty one
                if (!System.IO.File.Exists(this.myRecentForwardCurvePath))
                {
                    this.RecentForwardCurve.ID = Guid.NewGuid().ToString();
                    this.RecentForwardCurve.Name = "Recent";
                    this.SaveRecentForwardCurve();

                }
                string xml = File.ReadAllText(this.myRecentForwardCurvePath);
                this.RecentForwardCurve = RecentFormulaRepository.Deserialize(xml);
                this.RecentForwardCurve.ID = Guid.NewGuid().ToString();
                this.RecentForwardCurve.Name = "Recent";


            }
            catch (Exception)
            {
            }
        }




        /// <summary>
        /// A lazy iterator: local, recent, frequent, then every registered repository in dictionary
        /// order. Repositories is read while the caller enumerates, so adding or removing a source
        /// during enumeration makes the dictionary enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerable<IRepository> AllFormulaRepositories
        {
            get
            {

                yield return this.LocalFormulaRepository;
                yield return this.RecentFormula;
                yield return this.FrequentFormula;

                foreach (var repository in this.Repositories.Values)
                    yield return repository;
            }
        }

        /// <summary>
        /// Same order as AllFormulaRepositories, using the forward-curve local, recent and frequent
        /// repositories; the same registered repositories follow.
        /// </summary>
        public IEnumerable<IRepository> AllForwardCurveRepositories
        {
            get
            {
                yield return this.LocalForwardCurveRepository;
                yield return this.RecentForwardCurve;
                yield return this.FrequentForwardCurve;
                foreach (var repository in this.Repositories.Values)
                    yield return repository;
            }
        }

        /// <summary>
        /// Returns the first match in AllFormulaRepositories order, so a local formula wins over a
        /// remote one with the same ID; it returns null when none match. Every repository in that
        /// sequence is cast to StructuredRepository, and an item that is not one makes the cast
        /// throw.
        /// </summary>
        public FormulaItem GetFormulaByID(string ID)
        {
            foreach (var repo in this.AllFormulaRepositories)
            {
                var structured = (StructuredRepository)repo;
                FormulaItem item = structured.GetFormula(ID);
                if (item != null)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Persists only the Uris, one Path element each with the Uri text in Name; status and
        /// description are rebuilt by downloading.
        /// </summary>
        public void SaveRepositorySources()
        {

            XDocument doc = new XDocument();
            XElement paths = new XElement("Paths", new XAttribute("Version", CommonUtility.RepositoryManager.RepositoryPathsVersion));

            if (this.RepositorySources != null)
            {
                foreach (var repoSrc in this.RepositorySources.Values)
                {
                    paths.Add(new XElement("Path",
                                            new XAttribute("Name", repoSrc.Path)));
                }
            }

            doc.Add(paths);
            doc.Save(this.myRepositorySourcesPath);
        }

        /// <summary>
        /// Makes the saved Uri list authoritative. If the list is current {A, B} and the file holds
        /// {B, C}, C is added and downloaded, A is removed, and B is left alone without a new
        /// download. With no file yet, the current sources are saved first. Any exception returns
        /// false with a message, but changes made before it stay.
        /// </summary>
        public bool LoadRepositorySources(out string errorMessage)
        {
            try
            {
                //if the file does not exist - we need to create an empty one
                if (!System.IO.File.Exists(this.myRepositorySourcesPath))
                {
                    this.SaveRepositorySources();
                }

                XElement paths = XDocument.Load(this.myRepositorySourcesPath).Element("Paths");
                var version = Version.Parse(paths.Attribute("Version").Value);

                List<Uri> repositoryPaths = new List<Uri>();
                foreach (var path in paths.Elements("Path"))
                {
                    // Unparseable entries are dropped silently instead of failing the whole load.
                    Uri uri = RepositoryManager.TryCreateUri(path.Attribute("Name").Value);
                    if (uri != null)
                        repositoryPaths.Add(uri);

                }

                foreach (Uri uri in repositoryPaths)
                    this.AddRepository(uri);

                // Removals are collected first, because removing from RepositorySources while
                // enumerating its Keys would throw.
                List<Uri> uriToDelete = new List<Uri>();
                foreach (Uri uri in this.RepositorySources.Keys)
                {
                    if (!repositoryPaths.Contains(uri))
                        uriToDelete.Add(uri);
                }

                foreach (Uri uri in uriToDelete)
                    this.RemoveRepository(uri);


                errorMessage = null;
                return true;

            }
            catch
            {
                errorMessage = "Error loading repository info";
                return false;
            }

        }

        /// <summary>
        /// Invalid strings are ignored without any error.
        /// </summary>
        public void AddRepository(string path)
        {
            Uri uri = RepositoryManager.TryCreateUri(path);
            if (uri == null) return;
            this.AddRepository(uri);
        }
        /// <summary>
        /// A Uri already registered is ignored. Otherwise an empty placeholder repository and a
        /// Downloading source are registered and announced before the download starts, and the
        /// download later fills them in place. The Added event fires while repositoryLock is held,
        /// so its handlers run inside the lock.
        /// </summary>
        public void AddRepository(Uri uri)
        {
            lock (RepositoryManager.repositoryLock)
            {
                if (this.RepositorySources.ContainsKey(uri)) return;

                StructuredRepository repo = new StructuredRepository();
                repo.ID = Guid.NewGuid().ToString();
                repo.Name = string.Empty;

                RepositorySource repoSource = new RepositorySource();
                repoSource.Path = uri;
                repoSource.Status = RepositoryStatus.Downloading;

                this.RepositorySources.Add(uri, repoSource);
                this.Repositories.Add(uri, repo);
                this.FireRepositorySourcesAdded(new List<RepositorySource> { repoSource });
                this.DownloadRepository(uri);
            }
        }

        /// <summary>
        /// A null or unknown Uri changes nothing and raises no event.
        /// </summary>
        public void RemoveRepository(Uri uri)
        {
            lock (RepositoryManager.repositoryLock)
            {
                if (uri == null) return;
                RepositorySource repoDeleted;

                if (this.RepositorySources.TryGetValue(uri, out repoDeleted))
                {
                    this.Repositories.Remove(uri);
                    this.RepositorySources.Remove(uri);
                    this.FireRepositorySourcesDeleted(new List<RepositorySource> { repoDeleted });
                }

            }

        }

        public void RemoveRepository(string path)
        {
            Uri uri = RepositoryManager.TryCreateUri(path);
            if (uri == null) return;
            this.RemoveRepository(uri);
        }

        /// <summary>
        /// A file Uri is read and parsed synchronously on the calling thread; any other scheme
        /// starts an asynchronous WebClient download with the Uri as its token. If the call throws,
        /// for example on a missing local file, the registered source is marked Error in place with
        /// no event. Its repository content is left untouched.
        /// </summary>
        protected void DownloadRepository(Uri uri)
        {
            lock (RepositoryManager.repositoryLock)
            {
                try
                {
                    this.IsInValidState = false;
                    string localFile = null;

                    if (uri.Scheme == "file")
                    {
                        localFile = File.ReadAllText(uri.LocalPath);
                        this.ParseRepository(localFile, uri);
                    }
                    else
                    {
                        RepositorySource repoSource;
                        if (this.RepositorySources.TryGetValue(uri, out repoSource))
                        {
                            // Reset so that UpdateRepositories will not start a second download
                            // for this source while this one runs.
                            repoSource.Status = RepositoryStatus.Downloading;
                        }

                        WebClient myWebClient = new WebClient();
                        myWebClient.DownloadStringCompleted += this.myWebClient_DownloadStringCompleted;

                        myWebClient.DownloadStringAsync(uri, uri);
                    }
                }
                catch
                {
                    RepositorySource repoSource;
                    if (this.RepositorySources.TryGetValue(uri, out repoSource))
                    {
                        repoSource.Description = "Error";
                        repoSource.IsReadonly = true;
                        repoSource.Status = RepositoryStatus.Error;
                    }
                }
                finally
                {
                    this.IsInValidState = true;
                }

            }
        }

        /// <summary>
        /// Invalid strings are ignored, as in AddRepository(string).
        /// </summary>
        protected void DownloadRepository(string path)
        {
            Uri uri = RepositoryManager.TryCreateUri(path);
            if (uri == null) return;
            this.DownloadRepository(uri);
        }

        /// <summary>
        /// Refreshes every registered source except those still downloading. It takes no lock
        /// itself; each DownloadRepository call does. A file source parsed during the loop only
        /// updates an existing entry in place, so the dictionary being enumerated gets no new keys.
        /// </summary>
        public void UpdateRepositories()
        {
            foreach (RepositorySource repo in this.RepositorySources.Values)
            {
                if (repo.Status != RepositoryStatus.Downloading)
                    this.DownloadRepository(repo.Path);
            }
        }

        #region fields

        /// <summary>
        /// Names given to a local repository when it is created empty or converted from the legacy
        /// file.
        /// </summary>
        private const string FORMULA_REPOSITORY_NAME = "Local Formulas";
        private const string FORWARD_CURVE_NAME = "Local Forward Curves";

        #endregion fields

    }


}
