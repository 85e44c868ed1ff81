#!/usr/bin/env bash
# Stand-in for installing the trading platform: registers edition $1 (DA or DAQXQLITE) for the
# current user in Mono's registry, value InstallPath = folder $2, which gets a token folder, as
# Utility.GetRegXQTokenPath reads it.
set -eu
edition=$1
folder=$(realpath -m "$2")
mkdir -p "$folder/token"
key="$HOME/.mono/registry/CurrentUser/software/$(echo "$edition" | tr 'A-Z' 'a-z')"
mkdir -p "$key"
printf '<values>\n<value name="InstallPath"\ntype="string">%s</value>\n</values>\n' "$folder" > "$key/values.xml"
echo "registered $edition at $folder"
