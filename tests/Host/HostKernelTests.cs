/*
 * Checks the host kernel against the test configuration. It covers settings merged from includes,
 * objects built by Factory, pipelines of Step processors and the licence. Sample is the type the
 * configuration builds, with a name, an optional inner Sample and a settable Count. Step writes
 * its name into RecordingArgs.Names and aborts the pipeline when its name is "abort", so the
 * recorded list shows both the order of the processors and where the pipeline stopped.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Sitecore.Configuration;
using Sitecore.Pipelines;
using Sitecore.SecurityModel.License;
using Xunit;

namespace Tests.Host
{
    public class Sample
    {
        public Sample(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// The two-parameter constructor lets the configuration pass another Sample as a
        /// constructor reference.
        /// </summary>
        public Sample(string name, Sample inner) : this(name)
        {
            this.Inner = inner;
        }

        public string Name { get; private set; }

        public Sample Inner { get; private set; }

        public int Count { get; set; }
    }

    public class RecordingArgs : PipelineArgs
    {
        public List<string> Names { get; } = new List<string>();
    }

    public class Step
    {
        private readonly string name;

        public Step(string name)
        {
            this.name = name;
        }

        public void Process(RecordingArgs args)
        {
            args.Names.Add(this.name);
            // Aborting stops the pipeline before any later processor runs.
            if (this.name == "abort")
                args.AbortPipeline();
        }
    }

    public class HostKernelTests
    {
        [Fact]
        public void IncludesAreMergedAndObjectsBuiltWithParamsRefsAndProperties()
        {
            // The test expects "second" for a setting that is defined more than once.
            Assert.Equal("second", Settings.GetSetting("Tests.Setting"));
            Assert.Equal("kept", Settings.GetSetting("Tests.Kept", "default"));
            Assert.Equal("default", Settings.GetSetting("Tests.Missing", "default"));

            // The outer object gets its name and inner Sample through constructor parameters, and
            // its Count of 3 through a property.
            var outer = (Sample)Factory.CreateObject("testObjects/outer", true);
            Assert.Equal("outer", outer.Name);
            Assert.Equal("inner", outer.Inner.Name);
            Assert.Equal(3, outer.Count);
            // With assert false a missing path yields null, and with assert true it throws.
            Assert.Null(Factory.CreateObject("testObjects/missing", false));
            Assert.Throws<InvalidOperationException>(() => Factory.CreateObject("testObjects/missing", true));
        }

        [Fact]
        public void PipelineRunsProcessorsOfAllIncludesInOrderUntilAborted()
        {
            var args = new RecordingArgs();

            CorePipeline.Run("tests.ordered", args);

            // Processors run in order until "abort", and none after it is recorded.
            Assert.Equal(new[] { "a", "b", "abort" }, args.Names);
            Assert.True(args.Aborted);
            Assert.Throws<InvalidOperationException>(() => CorePipeline.Run("tests.unknown", new PipelineArgs()));
        }

        [Fact]
        public void LicenceGrantsNoModule()
        {
            Assert.False(License.HasModule("Sitecore.Commerce.Dynamics.Integrated"));
            // DemandModule fails with a TargetInvocationException, not a licence exception.
            Assert.Throws<TargetInvocationException>(() => License.DemandModule("Sitecore.Commerce.Dynamics.Integrated"));
        }
    }
}
