/*
 * Prepares a local MySQL server for remote access. After prompting for the root password, it
 * creates an account usable from any host with every privilege. It then deletes Windows Firewall
 * rules whose names contain "MySQL Port" and adds one inbound TCP allow rule for port 3306. A
 * failure in the database step is caught by Main's handler and skips the firewall step. Removal
 * failures are caught inside RemoveFromFirewall and do not stop the new rule from being added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using NetFwTypeLib;
using MySqlConnector;

class Program
{
    static void Main(string[] args)
    {
        try
        {
            
            Console.WriteLine("Enter root password:");
            string password = Console.ReadLine();
            // The builder quotes the typed password into the connection string, so special
            // characters do not break it. A wrong password makes Open throw, and the firewall step
            // is then skipped.
            var connectionString = new MySqlConnectionStringBuilder
            {
                Server = "localhost",
                UserID = "root",
                Password = password
            }.ConnectionString;
            using (var conn = new MySqlConnection
            {
                ConnectionString = connectionString
            })
            {
                conn.Open();

                var cmd = conn.CreateCommand();
                // IF NOT EXISTS lets reruns succeed, but an existing account keeps its current
                // password.
                cmd.CommandText = "CREATE USER IF NOT EXISTS 'caldaro'@'%' IDENTIFIED BY '<app-db-password>';";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "GRANT ALL PRIVILEGES ON *.* TO 'caldaro'@'%' WITH GRANT OPTION";
                cmd.ExecuteNonQuery();

                conn.Close();
            }
           
            // Deleting earlier matches first keeps reruns from piling up several rules with the
            // same name.
            RemoveFromFirewall();
            INetFwRule firewallRule = (INetFwRule)Activator.CreateInstance(
                Type.GetTypeFromProgID("HNetCfg.FWRule"));
            firewallRule.Action = NetFwTypeLib.NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
            firewallRule.Description = "Enables MySQL Port to allow Apps to connect.";
            firewallRule.Direction = NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN;
            firewallRule.Enabled = true;
            firewallRule.InterfaceTypes = "All";
            firewallRule.Name = "MySQL Port";
            firewallRule.Protocol = 6; // TCP
            firewallRule.LocalPorts = "3306";

            INetFwPolicy2 firewallPolicy = (INetFwPolicy2)Activator.CreateInstance(
                Type.GetTypeFromProgID("HNetCfg.FwPolicy2"));
            firewallPolicy.Rules.Add(firewallRule);
            Console.WriteLine(firewallRule.Name + " has been added to Firewall Policy");
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
            // These lines sit outside the try, so the window waits for a key after both success
            // and failure.
            Console.WriteLine("Press any key to exit....");
            Console.ReadKey();
    }
    internal static void RemoveFromFirewall(string RuleName = "MySQL Port")
    {
        try
        {
            
            INetFwPolicy2 firewallPolicy = (INetFwPolicy2)Activator.CreateInstance(
                Type.GetTypeFromProgID("HNetCfg.FwPolicy2"));
            var currentProfiles = firewallPolicy.CurrentProfileTypes;
            List<INetFwRule> rules = new List<INetFwRule>();
            foreach (INetFwRule rule in firewallPolicy.Rules)
            {
                // The match is by substring, so any rule whose name merely contains the text, such
                // as "MySQL Port 2", is removed too.
                if (rule.Name.IndexOf(RuleName) != -1)
                {
                    INetFwPolicy2 firePolicy = (INetFwPolicy2)Activator.CreateInstance(
                    Type.GetTypeFromProgID("HNetCfg.FwPolicy2"));
                    firePolicy.Rules.Remove(rule.Name);
                    Console.WriteLine(rule.Name + " has been deleted from Firewall Policy");
                }

            }
        }
        catch (Exception ex)
        {
            // An exception ends the loop, so matching rules after the failing one stay in place.
            Console.WriteLine("Error delete rule from firewall");
            Console.WriteLine(ex.Message);
        }
      
    }
}
