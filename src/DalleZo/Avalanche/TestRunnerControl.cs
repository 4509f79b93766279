/*
 * Lists test methods from reflected assemblies in a checkable ListView with one group per
 * assembly, runs a chosen subset through reflection, and writes each outcome back into its row.
 * Each row's Tag holds a TestMethodRun that links up to its class run and assembly run, so
 * running, saving and restoring all start from the grid items. The filter checkbox, filter text
 * and assembly combo rebuild the grid through ApplyFilter whenever they change, and so does the
 * Assemblies setter. Stop and Skip set the Aborted and Skipped flags, which the run loop resets
 * before each test and checks after it. Serialize and the stream constructor write and read the
 * controls' state and the per-test check marks in one fixed order.
 */
using DalleZo.Utility.ReflectionCache;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DalleZo.Avalanche
{
    public partial class TestRunnerControl : UserControl
    {

        /// <summary>
        /// Source of the assembly names in cbAssemblies after "&lt;All&gt;"; the combo is only
        /// refilled when InitializeAssemblyFilter runs.
        /// </summary>
        HashSet<Assembly> testAssemblies = new HashSet<Assembly>();
        private DalleZo.Avalanche.KitSupport.Kit myKit;
        private Assembly[] myAssemblies;

        /// <summary>
        /// Root of a three-level result tree (assembly, class, method), where each lower level
        /// keeps a back-reference to its parent.
        /// </summary>
        private class TestAssemblyRun
        {
            public Assembly TestAssembly;
            public List<TestClassRun> TestRuns;
        }
        /// <summary>
        /// TestInitialize and TestCleanup may be null; the run loop invokes them on every method's
        /// TestInstance only when set.
        /// </summary>
        private class TestClassRun
        {
            public Type TestClass;
            public List<TestMethodRun> TestRuns;
            public TestAssemblyRun AssemblyRun;
            public MethodInfo TestCleanup;
            public MethodInfo TestInitialize;
        }
        /// <summary>
        /// Success defaults to false, so a test that has never run counts as failed under the
        /// "Failed" selection. GridItem is the row whose Tag points back at this object.
        /// </summary>
        private class TestMethodRun
        {
            public object TestInstance;
            public MethodInfo TestMethod;
            public string TestName;
            public bool Success;
            public Exception FailException;
            public TestClassRun ClassRun;
            internal ListViewItem GridItem;
        }
        /// <summary>
        /// Sub-item indices of a row; the order must match the column order added to gridTests
        /// (Assembly, Class, Method, Success, Error Message).
        /// </summary>
        private enum Column
        {
            Assembly,
            Class,
            Method,
            Success,
            Message,
        }

        /// <summary>
        /// Keyed by assembly FullName, so rebuilding the grid replaces an assembly's entry instead
        /// of adding a second one.
        /// </summary>
        Dictionary<string, TestAssemblyRun> testResults = new Dictionary<string, TestAssemblyRun>();

        public TestRunnerControl(DalleZo.Avalanche.KitSupport.Kit kit, Assembly[] assemblies)
        {
            this.myKit = kit;
            this.myAssemblies = assemblies;

            InitializeComponent();
            InitializeGrid();
            InitializeAssemblyFilter();

            cbSelection.SelectedIndex = 0;
        }

        /// <summary>
        /// Restores a control saved by Serialize; the five values are read in exactly the order
        /// Serialize wrote them.
        /// </summary>
        public TestRunnerControl(DalleZo.Avalanche.KitSupport.Kit kit, Assembly[] assemblies, IFormatter formatter, Stream stream)
        {
            myKit = kit;

            InitializeComponent();

            // Assigned before the filter controls are restored, because setting tbFilter.Text or
            // cbFilter.Checked fires the change handlers, which rebuild the grid from these
            // assemblies.
            myAssemblies = assemblies;


            int assemblySelection = 0;
            DalleZo.Utility.Serialization.NamedValues Tests = new DalleZo.Utility.Serialization.NamedValues("");
            try
            {
                DalleZo.Utility.Serialization.HierarchicalAdapter adapter = new DalleZo.Utility.Serialization.HierarchicalAdapter(formatter, stream);
                adapter.BeginRead();
                // Any read failure is swallowed: values read before it stay applied, and the rest
                // keep their defaults (assembly index 0, no stored check marks).
                cbSelection.SelectedIndex = (int)adapter.Formatter.Deserialize();
                cbFilter.Checked = (bool)adapter.Formatter.Deserialize();
                tbFilter.Text = (string)adapter.Formatter.Deserialize();
                assemblySelection = (int)adapter.Formatter.Deserialize();
                Tests = (DalleZo.Utility.Serialization.NamedValues)adapter.Formatter.Deserialize();
                adapter.EndRead();
            }
            catch (Exception)
            {
            }

            InitializeGrid();
            InitializeAssemblyFilter();

            // The index must exist in the rebuilt combo, which holds "<All>" plus one entry per
            // name in testAssemblies.
            cbAssemblies.SelectedIndex = assemblySelection;

            // Each stored value has the form "Assembly|Class|Method|True"; splitting on
            // nameSeparator gives parts[0..2] to match a row and parts[3] for its check state.
            for (int i = 0; i < Tests.Count; i++) {
                string[] parts = Tests.Values[i].ToString().Split(nameSeparator);
                foreach (ListViewItem item in gridTests.Items)
                {
                    // The match compares the three visible text columns, so a row whose names
                    // differ from the saved ones keeps its current check state.
                    if (item.SubItems[(int)Column.Assembly].Text == parts[0] && item.SubItems[(int)Column.Class].Text == parts[1] && item.SubItems[(int)Column.Method].Text == parts[2])
                    {
                        item.Checked = bool.Parse(parts[3]);
                    }
                }
            }
        }


        /// <summary>
        /// Joins the parts of a saved test entry; it is a field initializer, so it is already set
        /// when the constructors run.
        /// </summary>
        readonly char nameSeparator = '|';
        /// <summary>
        /// Writes the selection mode, filter checkbox, filter text, assembly index, then one
        /// NamedValue per row named "Item" plus the row index. Each value joins the assembly short
        /// name, class name, test name and item.Checked, e.g.
        /// "Core.Tests|MathTests|AddWorks|False", which bool.Parse reads back. Every row's Tag must
        /// be a TestMethodRun.
        /// </summary>
        public void Serialize(IFormatter formatter, Stream stream)
        {
            DalleZo.Utility.Serialization.HierarchicalAdapter adapter = new DalleZo.Utility.Serialization.HierarchicalAdapter(formatter, stream);
            adapter.BeginWrite();
            adapter.Formatter.Serialize(cbSelection.SelectedIndex, "cbSelection.SelectedIndex");
            adapter.Formatter.Serialize(cbFilter.Checked, "cbFilter.Checked");
            adapter.Formatter.Serialize(tbFilter.Text, "tbFilter.Text");
            adapter.Formatter.Serialize(cbAssemblies.SelectedIndex, "cbAssemblies.SelectedIndex");
            DalleZo.Utility.Serialization.NamedValues selectedTests = new DalleZo.Utility.Serialization.NamedValues("selectedTests");
            gridTests.Items.OfType<ListViewItem>().Select(item => new DalleZo.Utility.Serialization.NamedValue("Item" + item.Index, ((TestMethodRun)item.Tag).ClassRun.AssemblyRun.TestAssembly.GetName().Name + nameSeparator + ((TestMethodRun)item.Tag).ClassRun.TestClass.Name  + nameSeparator + ((TestMethodRun)item.Tag).TestName + nameSeparator + item.Checked)).ToList().ForEach(item => selectedTests.Add(item));
            adapter.Formatter.Serialize(selectedTests, "SelectedTests");
            adapter.EndWrite();
        }

        /// <summary>
        /// Set together with Aborted by the Skip button; it makes the run loop move on to the next
        /// test instead of stopping.
        /// </summary>
        public bool Skipped { get; set; }

        public event EventHandler OnSave;

        public bool Aborted { get; set; }
        /// <summary>
        /// Index 0 is always "&lt;All&gt;", which FilterTestMethod treats as no assembly
        /// restriction. Setting SelectedIndex here can fire cbAssemblies_SelectedIndexChanged and
        /// so rebuild the grid.
        /// </summary>
        void InitializeAssemblyFilter()
        {
            cbAssemblies.Items.Clear();
            cbAssemblies.Items.Add("<All>");
            cbAssemblies.Items.AddRange(testAssemblies.Select(a => a.GetName().Name).ToArray());
            cbAssemblies.SelectedIndex = 0;
        }

        /// <summary>
        /// Clears the rows, then for each assembly registers a fresh TestAssemblyRun and adds a
        /// group headed by its short name.
        /// </summary>
        void InitializeGrid()
        {
            this.gridTests.Items.Clear();

            // Goes through the Assemblies setter, which calls InitializeGrid again with the loaded
            // list before this call continues its own loop.
            if (Assemblies == null)
            {
                Assemblies = ReflectionCache.Instance.GetLocalAssemblies();
            }

            foreach (Assembly t in Assemblies)
            {
                // If GetModules or GetTypes throws, the error is ignored and that assembly's
                // remaining modules and types are skipped.
                try
                {
                    TestAssemblyRun assemblyRun = new TestAssemblyRun() { TestAssembly = t, TestRuns = new List<TestClassRun>() };
                    testResults[t.FullName] = assemblyRun;

                    ListViewGroup group = new ListViewGroup() {  Header = t.GetName().Name };
                    this.gridTests.Groups.Add(group);

                    foreach (Module module in t.GetModules())
                    {
                        foreach (Type type in module.GetTypes())
                        {
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// When the filter checkbox is off, every test passes, and the assembly combo is ignored as
        /// well.
        /// </summary>
        private bool FilterTestMethod(TestAssemblyRun assemblyRun, TestClassRun classRun, TestMethodRun methodRun)
        {
            if (!this.cbFilter.Checked)
            {
                return true;
            }

            // Index 0 is "<All>", so only a later entry restricts by assembly short name.
            if (this.cbAssemblies.SelectedIndex > 0)
            {
                if (assemblyRun.TestAssembly.GetName().Name != this.cbAssemblies.Items[this.cbAssemblies.SelectedIndex].ToString())
                {
                    return false;
                }
            }

            // The regex is unanchored, so a pattern matches anywhere in "Assembly.Class.Method":
            // "Math" matches "Core.Tests.MathTests.AddWorks", and an empty pattern matches
            // everything. An invalid pattern makes the Regex constructor throw.
            string text = assemblyRun.TestAssembly.GetName().Name + "." + classRun.TestClass.Name + "." + methodRun.TestName;
            Regex regex = new Regex(this.tbFilter.Text);
            Match m = regex.Match(text);

            return m.Success;
        }

        /// <summary>
        /// Sets a public "Kit" property on the test instance when one exists, and subscribes to its
        /// "OnGetAborted" event so the test can ask for the abort state.
        /// </summary>
        private void ConfigureInstance(object testClassInstance, TestClassRun classRun)
        {

            {
                PropertyInfo info = testClassInstance.GetType().GetProperty("Kit");
                if (info != null)
                {
                    info.SetValue(testClassInstance, this.myKit, null);
                }
            }
            {
                EventInfo info = testClassInstance.GetType().GetEvent("OnGetAborted");
                if (info != null)
                {
                    info.AddEventHandler(testClassInstance, new EventHandler(TestAbortedHandler));
                }
            }
        }

        /// <summary>
        /// Copies the control's current Aborted flag into the sender's "Aborted" property, if it
        /// has one.
        /// </summary>
        private void TestAbortedHandler(object sender, EventArgs e)
        {
            {
                PropertyInfo info = sender.GetType().GetProperty("Aborted");
                if (info != null)
                {
                    info.SetValue(sender, this.Aborted, null);
                }
            }
        }


        private void btnRun_Click(object sender, EventArgs e)
        {
            this.RunTests();
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.gridTests.Items)
            {
                item.Checked = true;
            }
        }

        private void btnClearSelection_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.gridTests.Items)
            {
                item.Checked = false;
            }
        }

        private void tbFilter_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.ApplyFilter();
            }
        }

        private void cbFilter_CheckedChanged(object sender, EventArgs e)
        {
            ApplyFilter();
        }

        private void tbFilter_TextChanged(object sender, EventArgs e)
        {
            ApplyFilter();
        }

        private void cbAssemblies_SelectedIndexChanged(object sender, EventArgs e)
        {
            ApplyFilter();
        }

        /// <summary>
        /// Filtering is done by rebuilding the whole grid, so every filter change also resets the
        /// rows.
        /// </summary>
        private void ApplyFilter()
        {
            InitializeGrid();
        }

        /// <summary>
        /// Clears the Success and Message cells of every row, even rows that will not run, then
        /// collects tests in grid order.
        /// </summary>
        private void RunTests()
        {
            ClearGridResults();

            List<TestMethodRun> testSelection = new List<TestMethodRun>();
            switch (cbSelection.SelectedIndex)
            {
                case 0: //all

                    testSelection.AddRange(gridTests.Items.OfType<ListViewItem>().Select(item=> (TestMethodRun)item.Tag).ToList());
                    break;
                // Selects rows whose last recorded Success is false, which also includes tests
                // that have never run.
                case 1: //failed
                    testSelection.AddRange(gridTests.Items.OfType<ListViewItem>().Where(item => !((TestMethodRun)item.Tag).Success).Select(item => (TestMethodRun)item.Tag).ToList());
                    break;
                case 2://selected
                    testSelection.AddRange(gridTests.Items.OfType<ListViewItem>().Where(item => item.Checked).Select(item => (TestMethodRun)item.Tag).ToList());
                    break;
            }

            RunTests(testSelection);
        }

        private void ClearGridResults()
        {
            foreach (ListViewItem item in this.gridTests.Items)
            {
                item.SubItems[(int)Column.Success].Text = "";
                item.SubItems[(int)Column.Message].Text = "";
            }
        }
        /// <summary>
        /// Runs each selected test as initialize, invoke, then cleanup. Stop ends the run after the
        /// current test, and Skip moves on to the next one.
        /// </summary>
        private void RunTests(List<TestMethodRun> testSelection)
        {
            int totalTests = 0;
            int successful = 0;
            int failed = 0;

            int loops = 1;

            for (int i = 0; i < loops; i++)
            {
                foreach (TestMethodRun methodRun in testSelection)
                {
                    this.Skipped = false;
                    this.Aborted = false;
                    // Both flags are cleared before each test, so a Stop or Skip applies only to
                    // the test running when it is pressed.
                    try
                    {
                        totalTests++;

                        // If TestInitialize throws, cleanup is not run, because the inner try has
                        // not been entered yet. The failure comes back as a
                        // TargetInvocationException and marks the test failed.
                        if (methodRun.ClassRun.TestInitialize != null)
                        {
                            methodRun.ClassRun.TestInitialize.Invoke(methodRun.TestInstance, null);
                        }
                        UpdateGridItemForRunningTest(methodRun);
                        // The finally block runs cleanup whether the test returns or throws. If
                        // cleanup throws after a pass, the outer catch marks that test as failed
                        // even though it was counted as successful.
                        try
                        {
                            this.RunTest(methodRun);
                            methodRun.Success = true;
                            methodRun.FailException = null;
                            successful++;

                            // Skipped is checked before Aborted because Skip sets both flags.
                            if (this.Skipped)
                            {
                                continue;
                            }
                            if (this.Aborted)
                            {
                                break;
                            }
                        }
                        finally
                        {
                            if (methodRun.ClassRun.TestCleanup != null)
                            {
                                methodRun.ClassRun.TestCleanup.Invoke(methodRun.TestInstance, null);
                            }
                        }
                    }
                    catch (TestAbortException)
                    {
                        // An unwrapped TestAbortException ends the run unless Skip was pressed, in
                        // which case the run continues with the next test.
                        UpdateGridItemForFinishedTest(methodRun);
                        if (this.Skipped)
                        {
                            continue;
                        }
                        break;
                    }
                    catch (System.Reflection.TargetInvocationException te)
                    {
                        // MethodInfo.Invoke wraps the test's own exception, so its InnerException
                        // is the real failure. With no inner exception, the test's previous
                        // Success and FailException stay unchanged. Exceptions of any other type
                        // propagate to the caller.
                        Exception ex = te.InnerException;
                        if (ex != null)
                        {
                            failed++;
                            methodRun.Success = false;
                            methodRun.FailException = ex;

                            if (ex is TestAbortException)
                            {
                                UpdateGridItemForFinishedTest(methodRun);
                                if (this.Skipped)
                                {
                                    continue;
                                }
                                break;
                            }
                        }
                    }

                    UpdateGridItemForFinishedTest(methodRun);
                }
                // The inner break only leaves the foreach, so this check also leaves the outer
                // pass loop.
                if (this.Aborted)
                {
                    break;
                }
            }
        }

        private void RunTest(TestMethodRun methodRun)
        {
            methodRun.TestMethod.Invoke(methodRun.TestInstance, null);
        }

        private void UpdateGridItemForRunningTest(TestMethodRun methodRun)
        {
            methodRun.GridItem.SubItems[(int)Column.Success].Text = "Running";
        }

        /// <summary>
        /// Shows "Skipped", then "Aborted", then "Ok" or "Failed", in that order of precedence. The
        /// message cell is written only when an exception was recorded.
        /// </summary>
        private void UpdateGridItemForFinishedTest(TestMethodRun methodRun)
        {
            if (this.Skipped)
            {
                methodRun.GridItem.SubItems[(int)Column.Success].Text = "Skipped";
                return;
            }

            if (this.Aborted)
            {
                methodRun.GridItem.SubItems[(int)Column.Success].Text = "Aborted";
                return;
            }

            methodRun.GridItem.SubItems[(int)Column.Success].Text = methodRun.Success ? "Ok" : "Failed";
            if (methodRun.FailException != null)
            {
                methodRun.GridItem.SubItems[(int)Column.Message].Text = methodRun.FailException.Message;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Setting this rebuilds the grid immediately from the new assemblies.
        /// </summary>
        public Assembly[] Assemblies
        {
            get
            {
                return this.myAssemblies;
            }
            set
            {
                this.myAssemblies = value; InitializeGrid();
            }
        }

        /// <summary>
        /// Raises OnSave with null event args; nothing happens if no handler is attached.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (OnSave != null)
            {
                OnSave(this, null);
            }
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            Aborted = true;
        }

        /// <summary>
        /// Aborted is set as well so the current test can see the abort request. In the loop, the
        /// Skipped flag then makes it continue with the next test instead of stopping.
        /// </summary>
        private void btnSkip_Click(object sender, EventArgs e)
        {
            Aborted = true;
            Skipped = true;
        }
    }
}
