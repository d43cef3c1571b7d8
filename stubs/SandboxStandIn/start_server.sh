#!/bin/bash
# Stand-in start script for the sandbox plugin host: starts the SandboxStandIn program beside this
# script. Usage: start_server.sh <port> <plugins path> <logs path>. Its first output line is the
# status the manager reads: 0 when the sandbox listens on localhost:<port>, 1 when it cannot.
cd "$(dirname "$0")" || { echo 1; exit 1; }
exec dotnet SandboxStandIn.dll "$@"
