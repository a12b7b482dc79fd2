/*
 * Holds a single job list shared by every Scheduler instance and hands it out through Jobs.
 */
using static GalbeMex.Toolbox.Database;
using GalbeMex.Toolbox.Service.Installer;
using System.Collections.Generic;
using System.Xml.Serialization;

public class Scheduler
{
    private static List<Job> jobs = new List<Job>();
    public List<Job> Jobs
    {
        get
        {
            // Returns the shared list itself, so callers' changes reach every instance.
            return jobs;
        }
    }
    public class Job
    {
        public readonly bool Exclusive;
    }
}
