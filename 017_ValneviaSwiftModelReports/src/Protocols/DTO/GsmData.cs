/*
 * GSM module settings for the report, flattened into text: SIM credentials, one server block and
 * four client-server blocks. No dash fill runs here, so every string starts null.
 */
using System;

namespace Valnevia.Swift.Model.Reports.Protocols.DTO;

public class GsmData
{
    /// <summary>
    /// Bool, so it defaults to false until the factory sets it.
    /// </summary>
    public bool IsPresent
    {
        get; set;
    }

    public string? Enabled
    {
        get; set;
    }

    public string? SignalStrength
    {
        get; set;
    }

    public string? IpAdress
    {
        get; set;
    }

    public string? WatchdogDelay
    {
        get; set;
    }

    public string? Version
    {
        get; set;
    }


    /// <summary>
    /// Sim1 and Sim2 carry the same three fields, one group per SIM.
    /// </summary>
    public string? Sim1Apn
    {
        get; set;
    }

    public string? Sim1Pass
    {
        get; set;
    }

    public string? Sim1Login
    {
        get; set;
    }

    public string? Sim2Apn
    {
        get; set;
    }

    public string? Sim2Pass
    {
        get; set;
    }

    public string? Sim2Login
    {
        get; set;
    }



    /// <summary>
    /// The SrvTcp group pairs two addresses with one Port, Tel and Mode.
    /// </summary>
    public string? SrvTcpIp1
    {
        get; set;
    }

    public string? SrvTcpIp2
    {
        get; set;
    }

    public string? SrvTcpPort
    {
        get; set;
    }

    public string? SrvTcpTel
    {
        get; set;
    }

    public string? SrvTcpMode
    {
        get; set;
    }





    /// <summary>
    /// CliServ1 through CliServ4 repeat the same five fields, Ip1, Ip2, Port, Tel and Mode; adding
    /// a fifth block means copying all five.
    /// </summary>
    public string? CliServ1Ip1
    {
        get; set;
    }
    public string? CliServ1Ip2
    {
        get; set;
    }
    public string? CliServ1Port
    {
        get; set;
    }
    public string? CliServ1Tel
    {
        get; set;
    }
    public string? CliServ1Mode
    {
        get; set;
    }



    /// <summary>
    /// Second client-server block, same layout as the first.
    /// </summary>
    public string? CliServ2Ip1
    {
        get; set;
    }
    public string? CliServ2Ip2
    {
        get; set;
    }
    public string? CliServ2Port
    {
        get; set;
    }
    public string? CliServ2Tel
    {
        get; set;
    }
    public string? CliServ2Mode
    {
        get; set;
    }



    /// <summary>
    /// Third block, same layout.
    /// </summary>
    public string? CliServ3Ip1
    {
        get; set;
    }
    public string? CliServ3Ip2
    {
        get; set;
    }
    public string? CliServ3Port
    {
        get; set;
    }
    public string? CliServ3Tel
    {
        get; set;
    }
    public string? CliServ3Mode
    {
        get; set;
    }



    /// <summary>
    /// Fourth and last block.
    /// </summary>
    public string? CliServ4Ip1
    {
        get; set;
    }
    public string? CliServ4Ip2
    {
        get; set;
    }
    public string? CliServ4Port
    {
        get; set;
    }
    public string? CliServ4Tel
    {
        get; set;
    }
    public string? CliServ4Mode
    {
        get; set;
    }
}
