// Stand-in for the catalog server's staging: the staging projects of the local staging server, in memory, seeded
// from the <commerceServer><staging><project name state status/> elements of the host configuration.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using Sitecore.Configuration;

namespace CommerceServer.Core.Staging
{
    public enum StagingProjectState
    {
        Idle,
        Running,
        Suspended,
    }

    public class StagingProject
    {
        public string Name { get; set; }

        public StagingProjectState State { get; set; }

        /// <summary>
        /// The local status text, as the staging server reports it.
        /// </summary>
        public string Status { get; set; }
    }

    /// <summary>
    /// The projects of the local staging server; unknown names fail as the server's COM calls do.
    /// </summary>
    public static class StagingProjects
    {
        private static List<StagingProject> all;

        public static List<StagingProject> All
        {
            get { return all ?? (all = Load()); }
        }

        /// <summary>
        /// The projects that are running or suspended.
        /// </summary>
        public static IEnumerable<StagingProject> Active
        {
            get { return All.Where(p => p.State != StagingProjectState.Idle); }
        }

        public static StagingProject Get(string name)
        {
            var project = All.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            if (project == null)
                throw new COMException("The staging project '" + name + "' does not exist.");
            return project;
        }

        /// <summary>
        /// Starts the project: it is running from now on.
        /// </summary>
        public static void Start(string name)
        {
            var project = Get(name);
            project.State = StagingProjectState.Running;
            project.Status = "Running since " + DateTime.Now.ToString("g");
        }

        private static List<StagingProject> Load()
        {
            return ConfigReader.Root.SelectNodes("commerceServer/staging/project").OfType<XmlElement>().Select(e => new StagingProject
            {
                Name = e.GetAttribute("name"),
                State = e.HasAttribute("state") ? (StagingProjectState)Enum.Parse(typeof(StagingProjectState), e.GetAttribute("state"), true) : StagingProjectState.Idle,
                Status = e.GetAttribute("status"),
            }).ToList();
        }
    }
}
