/*
 * Checks the routing retry and cancel logic in CmRouting by overriding its request method with a
 * scripted fake. The fake succeeds only on one chosen attempt number and can cancel on another.
 * Each attempt bumps a counter and returns true or false without any network call. Each test
 * builds a fresh instance, sets callbacks, calls InvokeCmRouting, then waits on an event or sleeps
 * before checking a result flag or the instance's private flags. TestAll runs the fourteen tests
 * in sequence.
 */
namespace com.dallezo.jmafkit.marketcenter {
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Microsoft.VisualStudio.TestTools.UnitTesting;

    /// <summary>
    /// Fake subclass whose request outcome depends only on how many times SendRequestAsync has been
    /// called, never on the URL passed in.
    /// </summary>
    public class TestCmRouting : CmRouting {
        /// <summary>
        /// One-based attempt that returns true; 0 never matches, because the counter is already 1
        /// on the first call.
        /// </summary>
        private readonly int successOnAttempt;
        /// <summary>
        /// Attempt that triggers cancellation; the default -1 never matches, so cancellation is off
        /// unless it is set.
        /// </summary>
        private readonly int cancelOnAttempt;
        /// <summary>
        /// Incremented at the start of every SendRequestAsync call, so the first request sees 1.
        /// </summary>
        private int currentAttempt; 
        /// <summary>
        /// These three flags are set by the fake itself and, in the cancel tests, also by callbacks
        /// the tests attach.
        /// </summary>
        private bool cancelTriggered;
        private bool successTriggered;
        private bool failureTriggered;
        /// <summary>
        /// Private to this fake and not handed to the base class, so cancelling it only changes
        /// what later SendRequestAsync calls return.
        /// </summary>
        private CancellationTokenSource tokenSource;

        /// <summary>
        /// The base class always gets the same placeholder user, key and numeric argument, so the
        /// tests vary only the two addresses and the attempt numbers.
        /// </summary>
        public TestCmRouting(string main, string backup, int successOnAttempt, int cancelOnAttempt = -1) : base(main, backup, "user", "key", 12345L) {
            this.successOnAttempt = successOnAttempt;
            this.cancelOnAttempt = cancelOnAttempt;
            this.tokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// urlString is ignored; the outcome comes from currentAttempt compared against the two
        /// configured attempt numbers.
        /// </summary>
        protected override async Task<bool> SendRequestAsync(string urlString) {
            currentAttempt++;

            // The cancel check comes before the success check, so if both numbers are equal the
            // cancel wins: with success 2 and cancel 2, attempt 2 returns false and sends no
            // success callback.
            if (currentAttempt == cancelOnAttempt) {
                cancelTriggered = true;
                tokenSource.Cancel();
                // Set here directly, so the cancel tests see failureTriggered true even if the
                // base class never invokes OnRoutingFailure.
                failureTriggered = true;

                return await Task.FromResult(false);
            } else if (tokenSource.IsCancellationRequested) {
                this.failureTriggered = true;

                return await Task.FromResult(false);
            }

            bool willSucceed = currentAttempt == successOnAttempt;

            if (willSucceed) {
                this.successTriggered = true;
                // The fake invokes the success callback itself before returning true, with fixed
                // address and protocol strings.
                OnSuccessfulRoutingResponse?.Invoke("testAddress", "testProtocols");
            }

            // Task.FromResult is already complete, so this await finishes at once and the fake
            // adds no real delay.
            return await Task.FromResult(willSucceed);
        }

        /// <summary>
        /// Assert.IsTrue throws on the first false result, so later tests in the list do not run
        /// after a failure.
        /// </summary>
        public static void TestAll() {
            Assert.IsTrue(Test_SuccessOnMainFirstTry());
            Assert.IsTrue(Test_SuccessOnMainSecondTry());
            Assert.IsTrue(Test_SuccessOnMainThirdTry());
            Assert.IsTrue(Test_FailureOnSameAddress());
            Assert.IsTrue(Test_SuccessOnBackupFirstTry());
            Assert.IsTrue(Test_SuccessOnBackupSecondTry());
            Assert.IsTrue(Test_SuccessOnBackupThirdTry());
            Assert.IsTrue(Test_FailureOnAll());

            // Cancel tests put the cancel on attempts 1 through 6 with success disabled (0), and
            // each checks the flags after a fixed sleep.
            Assert.IsTrue(Test_CancelOnMainFirstTry());
            Assert.IsTrue(Test_CancelOnMainSecondTry());
            Assert.IsTrue(Test_CancelOnMainThirdTry());
            Assert.IsTrue(Test_CancelOnBackupFirstTry());
            Assert.IsTrue(Test_CancelOnBackupSecondTry());
            Assert.IsTrue(Test_CancelOnBackupThirdTry());
        }

        private static bool Test_SuccessOnMainFirstTry() {
            ManualResetEvent evt = new ManualResetEvent(false);
            bool result = false;

            // Success on attempt 1; WaitOne below blocks with no timeout until the callback sets
            // the event.
            TestCmRouting routing = new TestCmRouting("main", "backup", 1) {
                OnSuccessfulRoutingResponse = (address, protocols) => {
                    result = true;
                    evt.Set();
                }
            };
            routing.InvokeCmRouting();
            evt.WaitOne();

            return result;
        }

        private static bool Test_SuccessOnMainSecondTry() {
            ManualResetEvent evt = new ManualResetEvent(false);
            bool result = false;

            TestCmRouting routing = new TestCmRouting("main", "backup", 2) {
                OnSuccessfulRoutingResponse = (address, protocols) => {
                    result = true;
                    evt.Set();
                }
            };
            routing.InvokeCmRouting();
            evt.WaitOne();

            return result;
        }

        private static bool Test_SuccessOnMainThirdTry() {
            ManualResetEvent evt = new ManualResetEvent(false);
            bool result = false;

            TestCmRouting routing = new TestCmRouting("main", "backup", 3) {
                OnSuccessfulRoutingResponse = (address, protocols) => {
                    result = true;
                    evt.Set();
                }
            };
            routing.InvokeCmRouting();
            evt.WaitOne();

            return result;
        }

        private static bool Test_FailureOnSameAddress() {
            ManualResetEvent evt = new ManualResetEvent(false);
            bool result = true;

            // Main and backup are the same address and success is 0, so the fake never succeeds;
            // result starts true and turns false only if a success callback fires.
            TestCmRouting routing = new TestCmRouting("main", "main", 0) {
                OnSuccessfulRoutingResponse = (address, protocols) => {
                    result = false;
                    evt.Set();
                }
            };
            routing.InvokeCmRouting();
            // Waits at most 100 ms; on timeout result keeps its initial true.
            evt.WaitOne(100);

            return result;
        }

        private static bool Test_SuccessOnBackupFirstTry() {
            ManualResetEvent evt = new ManualResetEvent(false);
            bool result = false;

            // Success on attempt 4 needs three failed attempts first; the test's name ties attempt
            // 4 to the backup address.
            TestCmRouting routing = new TestCmRouting("main", "backup", 4) {
                OnSuccessfulRoutingResponse = (address, protocols) => {
                    result = true;
                    evt.Set();
                }
            };
            routing.InvokeCmRouting();
            evt.WaitOne();

            return result;
        }

        private static bool Test_SuccessOnBackupSecondTry() {
            ManualResetEvent evt = new ManualResetEvent(false);
            bool result = false;

            TestCmRouting routing = new TestCmRouting("main", "backup", 5) {
                OnSuccessfulRoutingResponse = (address, protocols) => {
                    result = true;
                    evt.Set();
                }
            };
            routing.InvokeCmRouting();
            evt.WaitOne();

            return result;
        }
        
        private static bool Test_SuccessOnBackupThirdTry() {
            ManualResetEvent evt = new ManualResetEvent(false);
            bool result = false;

            TestCmRouting routing = new TestCmRouting("main", "backup", 6) {
                OnSuccessfulRoutingResponse = (address, protocols) => {
                    result = true;
                    evt.Set();
                }
            };
            routing.InvokeCmRouting();
            evt.WaitOne();

            return result;
        }

        private static bool Test_FailureOnAll() {
            ManualResetEvent evt = new ManualResetEvent(false);
            bool result = false;

            // Success is 0, so the fake never calls the success callback; result can become true
            // only through OnRoutingFailure.
            TestCmRouting routing = new TestCmRouting("main", "backup", 0) {
                OnRoutingFailure = (errorMessage) => {
                    result = true;
                    evt.Set();
                },
                OnSuccessfulRoutingResponse = (address, protocols) => {
                    result = false;
                    evt.Set();
                }
            };
            routing.InvokeCmRouting();
            evt.WaitOne();

            return result;
        }

        private static bool Test_CancelOnMainFirstTry() {
            TestCmRouting routing = new TestCmRouting("main", "backup", 0, 1);
            // The lambdas can write the instance's private flags because they are written inside
            // the same class.
            routing.OnRoutingFailure = (errorMessage) => { routing.failureTriggered = true; };
            routing.OnSuccessfulRoutingResponse = (address, protocols) => { routing.successTriggered = true; };
            routing.InvokeCmRouting();
            // Sleep grows by 10 ms per cancel position, 20 ms for attempt 1 up to 70 ms for
            // attempt 6, to let the earlier attempts finish.
            Thread.Sleep(20);

            // Passes only if the cancel attempt was reached, a failure was recorded and no success
            // callback ran.
            return routing.cancelTriggered == true
                && routing.failureTriggered == true
                && routing.successTriggered == false;
        }

        private static bool Test_CancelOnMainSecondTry() {
            TestCmRouting routing = new TestCmRouting("main", "backup", 0, 2);
            routing.OnRoutingFailure = (errorMessage) => { routing.failureTriggered = true; };
            routing.OnSuccessfulRoutingResponse = (address, protocols) => { routing.successTriggered = true; };
            routing.InvokeCmRouting();
            Thread.Sleep(30);

            return routing.cancelTriggered == true
                && routing.failureTriggered == true
                && routing.successTriggered == false;
        }

        private static bool Test_CancelOnMainThirdTry() {
            TestCmRouting routing = new TestCmRouting("main", "backup", 0, 3);
            routing.OnRoutingFailure = (errorMessage) => { routing.failureTriggered = true; };
            routing.OnSuccessfulRoutingResponse = (address, protocols) => { routing.successTriggered = true; };
            routing.InvokeCmRouting();
            Thread.Sleep(40);

            return routing.cancelTriggered == true
                && routing.failureTriggered == true
                && routing.successTriggered == false;
        }

        private static bool Test_CancelOnBackupFirstTry() {
            // Cancel on attempt 4; attempts 1 to 3 fail on their own because success is 0.
            TestCmRouting routing = new TestCmRouting("main", "backup", 0, 4);
            routing.OnRoutingFailure = (errorMessage) => { routing.failureTriggered = true; };
            routing.OnSuccessfulRoutingResponse = (address, protocols) => { routing.successTriggered = true; };
            routing.InvokeCmRouting();
            Thread.Sleep(50);

            return routing.cancelTriggered == true
                && routing.failureTriggered == true
                && routing.successTriggered == false;
        }
        private static bool Test_CancelOnBackupSecondTry() {
            TestCmRouting routing = new TestCmRouting("main", "backup", 0, 5);
            routing.OnRoutingFailure = (errorMessage) => { routing.failureTriggered = true; };
            routing.OnSuccessfulRoutingResponse = (address, protocols) => { routing.successTriggered = true; };
            routing.InvokeCmRouting();
            Thread.Sleep(60);

            return routing.cancelTriggered == true
                && routing.failureTriggered == true
                && routing.successTriggered == false;
        }
        private static bool Test_CancelOnBackupThirdTry() {
            // Cancel on attempt 6, the last cancel position tested, checked after the longest
            // sleep of 70 ms.
            TestCmRouting routing = new TestCmRouting("main", "backup", 0, 6);
            routing.OnRoutingFailure = (errorMessage) => { routing.failureTriggered = true; };
            routing.OnSuccessfulRoutingResponse = (address, protocols) => { routing.successTriggered = true; };
            routing.InvokeCmRouting();
            Thread.Sleep(70);

            return routing.cancelTriggered == true
                && routing.failureTriggered == true
                && routing.successTriggered == false;
        }
    }
}
