# Source from bash (". stubs/env.sh") to run the programs on the sample machine under stubs/sample:
# the stand-ins read their data from STUB_DATA, Mono's registry from MONO_REGISTRY_PATH, and
# ipconfig and explorer.exe come from stubs/bin. The registry values that hold paths are written
# here, since they must be absolute: wireshark's install folder and the folder of the hosts file.
STUBS=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
export STUB_DATA="$STUBS/sample"
export MONO_REGISTRY_PATH="$STUBS/sample/registry"
export PATH="$STUBS/bin:$PATH"
export MONO_IOMAP=all
stub_value() {
    mkdir -p "$MONO_REGISTRY_PATH/LocalMachine/$1"
    printf '<values>\n<value name="%s"\ntype="string">%s</value>\n</values>\n' "$2" "$3" > "$MONO_REGISTRY_PATH/LocalMachine/$1/values.xml"
}
stub_value "software/microsoft/windows/currentversion/app paths/wireshark.exe" PATH "$STUBS/wireshark"
stub_value "system/currentcontrolset/services/tcpip/parameters" DataBasePath "$STUB_DATA/etc"
