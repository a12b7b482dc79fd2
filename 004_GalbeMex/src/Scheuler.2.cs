using System.Collections.Generic;

public class Scheuler
{
    public class Job
    {
        public readonly bool Exclusive;
    }

    private static List<Job> jobs = new List<Job>();

    public List<Job> Jobs { get { return jobs;  } }
}
