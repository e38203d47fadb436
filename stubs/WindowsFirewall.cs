// Stand-in for Windows Firewall, compiled into the program only where the OS is not Windows
// (see src/Program.csproj). It is not the real firewall: it filters no traffic and only keeps the
// rules the program adds, one a line, in firewall-rules.txt in the working directory, so that they
// outlive the program as a firewall's do. On Windows the real firewall's COM classes are used.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using NetFwTypeLib;

// Program calls Type.GetTypeFromProgID from the global namespace, so it reaches this before System.Type.
static class Type
{
    public static System.Type GetTypeFromProgID(string progID)
    {
        switch (progID)
        {
            case "HNetCfg.FwPolicy2": return typeof(FirewallStandIn.Policy);
            case "HNetCfg.FWRule": return typeof(FirewallStandIn.Rule);
            default: return null;
        }
    }
}

namespace FirewallStandIn
{
    public class Policy : INetFwPolicy2
    {
        public int CurrentProfileTypes { get { return 2; } } // the private profile

        public INetFwRules Rules { get { return new Rules(); } }

        void INetFwPolicy2._Gap1_1() { }
        void INetFwPolicy2._Gap1_2() { }
        void INetFwPolicy2._Gap1_3() { }
        void INetFwPolicy2._Gap1_4() { }
        void INetFwPolicy2._Gap1_5() { }
        void INetFwPolicy2._Gap1_6() { }
        void INetFwPolicy2._Gap1_7() { }
        void INetFwPolicy2._Gap1_8() { }
        void INetFwPolicy2._Gap1_9() { }
        void INetFwPolicy2._Gap1_10() { }
    }

    public class Rules : INetFwRules
    {
        const string RulesFile = "firewall-rules.txt";

        public void Add(INetFwRule rule)
        {
            File.AppendAllLines(RulesFile, new[] { string.Join("\t", rule.Name, rule.Description,
                rule.Direction, rule.Protocol, rule.LocalPorts, rule.InterfaceTypes, rule.Enabled, rule.Action) });
        }

        public void Remove(string Name)
        {
            File.WriteAllLines(RulesFile, Lines().Where(line => line.Split('\t')[0] != Name).ToArray());
        }

        public IEnumerator GetEnumerator()
        {
            return Lines().Select(line => line.Split('\t')).Select(values => new Rule
            {
                Name = values[0],
                Description = values[1],
                Direction = (NET_FW_RULE_DIRECTION_)Enum.Parse(typeof(NET_FW_RULE_DIRECTION_), values[2]),
                Protocol = int.Parse(values[3]),
                LocalPorts = values[4],
                InterfaceTypes = values[5],
                Enabled = bool.Parse(values[6]),
                Action = (NET_FW_ACTION_)Enum.Parse(typeof(NET_FW_ACTION_), values[7])
            }).ToList().GetEnumerator();
        }

        static string[] Lines()
        {
            return File.Exists(RulesFile) ? File.ReadAllLines(RulesFile) : new string[0];
        }

        void INetFwRules._Gap1_1() { }
        void INetFwRules._Gap2_1() { }
    }

    public class Rule : INetFwRule
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public int Protocol { get; set; }
        public string LocalPorts { get; set; }
        public NET_FW_RULE_DIRECTION_ Direction { get; set; }
        public string InterfaceTypes { get; set; }
        public bool Enabled { get; set; }
        public NET_FW_ACTION_ Action { get; set; }

        void INetFwRule._Gap1_1() { }
        void INetFwRule._Gap1_2() { }
        void INetFwRule._Gap1_3() { }
        void INetFwRule._Gap1_4() { }
        void INetFwRule._Gap2_1() { }
        void INetFwRule._Gap2_2() { }
        void INetFwRule._Gap2_3() { }
        void INetFwRule._Gap2_4() { }
        void INetFwRule._Gap2_5() { }
        void INetFwRule._Gap2_6() { }
        void INetFwRule._Gap2_7() { }
        void INetFwRule._Gap2_8() { }
        void INetFwRule._Gap3_1() { }
        void INetFwRule._Gap3_2() { }
        void INetFwRule._Gap4_1() { }
        void INetFwRule._Gap4_2() { }
        void INetFwRule._Gap4_3() { }
        void INetFwRule._Gap4_4() { }
        void INetFwRule._Gap4_5() { }
        void INetFwRule._Gap4_6() { }
    }
}
