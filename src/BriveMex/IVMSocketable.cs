/*
 * Declares callbacks for socket traffic: a result with its method name and command number, a JSON
 * broadcast by command, maintenance status, connect and reconnect flags, disconnects and errors.
 */
using SimpleJSON;
using System;
using State = System.Int32;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using Dortario.Utils.Logger;
using BriveMex;
using BriveMex.MINITournament.Lobby;

namespace BriveMex
{
    public interface IVMSocketable
    {
        void getValueFromSocket(string method, int command, System.Object result);

        void setMaintenanceStatus(bool isMaintenance);

        void broadcastFromSocket(int command, JSONNode result);

        void onReconnectedFromSocket(bool connect);

        void connectedFromSocket(bool connect);

        void disconnectedFromSocket();

        void onErrorFromSocket();
    }
}
