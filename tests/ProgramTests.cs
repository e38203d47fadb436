/*
 * Runs the built program end to end under mono, feeding the root password on standard input, then
 * checks the database account, the firewall rules file and the printed output. Each test works in
 * its own empty temporary directory, while all tests share the one local database server and its
 * caldaro account.
 */
using System;
using System.Diagnostics;
using System.IO;
using MySqlConnector;
using Xunit;

// Starts the built Program.exe under mono as a user would, in a fresh working directory,
// against the MySQL or MariaDB server on localhost whose root password is in MYSQL_ROOT_PASSWORD.
public class ProgramTests
{
    static readonly string RootPassword = Environment.GetEnvironmentVariable("MYSQL_ROOT_PASSWORD");
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own random directory where
    /// firewall-rules.txt starts absent.
    /// </summary>
    readonly string workDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

    string Run(string password)
    {
        var start = new ProcessStartInfo("mono", '"' + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Program.exe") + '"')
        {
            WorkingDirectory = workDir,
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        using (var process = Process.Start(start))
        {
            process.StandardInput.WriteLine(password);
            // Closing input after the password means any later read by the program sees end of
            // stream instead of waiting for a key.
            process.StandardInput.Close();
            // Reading all output before waiting avoids a deadlock if the program fills the output
            // pipe.
            string output = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(60000));
            return output;
        }
    }

    static string Query(string user, string password, string sql)
    {
        var builder = new MySqlConnectionStringBuilder { Server = "localhost", UserID = user, Password = password };
        using (var conn = new MySqlConnection(builder.ConnectionString))
        {
            conn.Open();
            var cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            // ExecuteScalar gives the first column of the first row, which SHOW GRANTS returns as
            // the first grant line.
            return Convert.ToString(cmd.ExecuteScalar());
        }
    }

    string[] Rules()
    {
        return File.ReadAllLines(Path.Combine(workDir, "firewall-rules.txt"));
    }

    [Fact]
    public void CreatesTheAppAccountWithAllPrivileges()
    {
        // Dropping the account first makes the test prove the program creates it.
        Query("root", RootPassword, "DROP USER IF EXISTS 'caldaro'@'%'");

        Run(RootPassword);

        string grants = Query("root", RootPassword, "SHOW GRANTS FOR 'caldaro'@'%'");
        Assert.StartsWith("GRANT ALL PRIVILEGES ON *.* TO `caldaro`@`%`", grants);
        Assert.EndsWith("WITH GRANT OPTION", grants);
        Assert.Equal("caldaro@%", Query("caldaro", "<app-db-password>", "SELECT CURRENT_USER()"));
    }

    [Fact]
    public void ReplacesEveryMySqlPortRuleWithOneInboundRuleForPort3306()
    {
        const string rule = "MySQL Port\tEnables MySQL Port to allow Apps to connect.\tNET_FW_RULE_DIR_IN\t6\t3306\tAll\tTrue\tNET_FW_ACTION_ALLOW";
        const string other = "Web Server\tWeb\tNET_FW_RULE_DIR_IN\t6\t80\tAll\tTrue\tNET_FW_ACTION_ALLOW";
        // Seeds an unrelated rule and a MySQL rule under another name; the expected result keeps
        // the unrelated one and replaces the other.
        File.WriteAllLines(Path.Combine(workDir, "firewall-rules.txt"), new[] { other, rule.Replace("MySQL Port\t", "Old MySQL Port 3307\t") });

        string first = Run(RootPassword);

        Assert.Contains("Old MySQL Port 3307 has been deleted from Firewall Policy\nMySQL Port has been added to Firewall Policy\n", first);
        Assert.Equal(new[] { other, rule }, Rules());

        // A second run must leave the file unchanged, deleting and re-adding the same rule.
        string second = Run(RootPassword);

        Assert.Contains("MySQL Port has been deleted from Firewall Policy\nMySQL Port has been added to Firewall Policy\n", second);
        Assert.Equal(new[] { other, rule }, Rules());
    }

    [Fact]
    public void WrongRootPasswordPrintsTheServerMessageAndSkipsTheFirewall()
    {
        string output = Run(RootPassword + "-wrong");

        Assert.Contains("Access denied for user 'root'@'localhost'", output);
        Assert.EndsWith("Press any key to exit....\n", output);
        // Adding or removing a rule writes this file, so its absence shows the firewall was not
        // touched.
        Assert.False(File.Exists(Path.Combine(workDir, "firewall-rules.txt")));
    }
}
