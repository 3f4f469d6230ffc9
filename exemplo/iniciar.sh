#!/usr/bin/env bash
# The start: the game server stand-in on a free loopback port, then the app from "Login" through
# the proxy setting; the server stops when the app ends.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build exemplo/Exemplo.csproj -v q -nologo >/dev/null
dotnet build stubs/Servidor/Servidor.csproj -v q -nologo >/dev/null
porta=${PORTA:-$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])' 2>/dev/null || echo 5080)}
dotnet stubs/Servidor/bin/Debug/net10.0/Servidor.dll --urls "http://127.0.0.1:$porta" > servidor.log 2>&1 &
servidor=$!
trap 'kill $servidor 2>/dev/null || true' EXIT
for i in $(seq 1 100); do
    (exec 3<>"/dev/tcp/127.0.0.1/$porta") 2>/dev/null && break
    sleep 0.1
done
http_proxy="http://127.0.0.1:$porta" dotnet exemplo/bin/Debug/net10.0/Exemplo.dll "$@"
