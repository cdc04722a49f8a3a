# Builds every part and the stand-ins, lays out the plug-in folder, runs the tests or the program.
CONFIG ?= Debug
# PlatformManager's desktop plug-in folder: under Mono one relative folder name, backslashes and all.
PLUGINS := C:\Program Files\Norrotec Systems\Taldeto\Assemblies\Plugins
TESTBIN := tests/bin/$(CONFIG)/net48
APPBIN := Norrotec/bin/$(CONFIG)/net48
XVFB := $(if $(DISPLAY),,xvfb-run -a)

.PHONY: all build test run clean

all: build

build/libAidi.so: stubs/board.c
	mkdir -p build && gcc -shared -fPIC -O2 -DAIDI -o $@ $<

build/libCgos.so: stubs/board.c
	mkdir -p build && gcc -shared -fPIC -O2 -DCGOS -o $@ $<

build/libkernel32.so: stubs/kernel32.c
	mkdir -p build && gcc -shared -fPIC -O2 -o $@ $<

# Lays out $(1) as a working directory: libkernel32.so beside Taldeto.dll, and the plug-in folder
# with both plug-ins and their stand-in board libraries.
define layout
	mkdir -p '$(1)/$(PLUGINS)'
	cp AIDI/bin/$(CONFIG)/net48/Aidi.plugin.dll build/libAidi.so '$(1)/$(PLUGINS)/'
	cp CGOS/bin/$(CONFIG)/net48/Cgos.plugin.dll build/libCgos.so '$(1)/$(PLUGINS)/'
	cp build/libkernel32.so stubs/Taldeto.dll.config '$(1)/'
endef

build: build/libAidi.so build/libCgos.so build/libkernel32.so
	dotnet build tests/Taldeto.Tests.csproj -c $(CONFIG)
	$(call layout,$(TESTBIN))
	$(call layout,$(APPBIN))

test: build
	$(XVFB) dotnet test tests/Taldeto.Tests.csproj -c $(CONFIG) --no-build

run: build
	cd $(APPBIN) && $(XVFB) mono Norrotec.exe

clean:
	rm -rf build */bin */obj
