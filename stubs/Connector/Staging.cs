// Stand-in for the catalog-server connector's staging pipelines: their args and the processors that work on the
// catalog server's staging projects.
using System.Collections.Generic;
using System.Linq;
using CommerceServer.Core.Staging;
using Sitecore.Pipelines;

namespace Sitecore.Commerce.Connect.CommerceServer.Staging.Pipelines
{
    public class StagingServerParameters
    {
        /// <summary>
        /// The staging server; empty for the local one.
        /// </summary>
        public string ServerName { get; set; }
    }

    public class StagingProjectParameters : StagingServerParameters
    {
        public string ProjectName { get; set; }
    }

    public class StagingProjectNamesResult
    {
        public List<string> ProjectNames { get; } = new List<string>();
    }

    public class StagingProjectStatusResult
    {
        public string Status { get; set; }
    }

    public class GetAllCommerceStagingProjectsArgs : PipelineArgs
    {
        public StagingServerParameters InputParameters { get; } = new StagingServerParameters();

        public StagingProjectNamesResult OutputParameters { get; } = new StagingProjectNamesResult();
    }

    public class GetActiveCommerceStagingProjectsArgs : PipelineArgs
    {
        public StagingServerParameters InputParameters { get; } = new StagingServerParameters();

        public StagingProjectNamesResult OutputParameters { get; } = new StagingProjectNamesResult();
    }

    public class GetCommerceStagingProjectLocalStatusArgs : PipelineArgs
    {
        public StagingProjectParameters InputParameters { get; } = new StagingProjectParameters();

        public StagingProjectStatusResult OutputParameters { get; } = new StagingProjectStatusResult();
    }

    public class StartCommerceStagingProjectArgs : PipelineArgs
    {
        public StagingProjectParameters InputParameters { get; } = new StagingProjectParameters();
    }

    /// <summary>
    /// Processor of GetAllCommerceStagingProjects: the names of every project.
    /// </summary>
    public class GetAllStagingProjects
    {
        public void Process(GetAllCommerceStagingProjectsArgs args)
        {
            args.OutputParameters.ProjectNames.AddRange(StagingProjects.All.Select(p => p.Name));
        }
    }

    /// <summary>
    /// Processor of GetActiveCommerceStagingProjects: the names of the running or suspended projects.
    /// </summary>
    public class GetActiveStagingProjects
    {
        public void Process(GetActiveCommerceStagingProjectsArgs args)
        {
            args.OutputParameters.ProjectNames.AddRange(StagingProjects.Active.Select(p => p.Name));
        }
    }

    /// <summary>
    /// Processor of GetCommerceStagingLocalProjectStatus: the project's local status text.
    /// </summary>
    public class GetStagingProjectLocalStatus
    {
        public void Process(GetCommerceStagingProjectLocalStatusArgs args)
        {
            args.OutputParameters.Status = StagingProjects.Get(args.InputParameters.ProjectName).Status;
        }
    }

    /// <summary>
    /// Processor of StartCommerceStagingProject: starts the project.
    /// </summary>
    public class StartStagingProject
    {
        public void Process(StartCommerceStagingProjectArgs args)
        {
            StagingProjects.Start(args.InputParameters.ProjectName);
        }
    }
}
