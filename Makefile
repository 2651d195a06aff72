# make test: builds the program, its tests and the stand-ins in stubs/, then runs the tests.
# make run: builds and starts the program with a phone plugged in (USBHANDLER_PID, 0946 for
# a 300W unless given) and the download server stand-in behind http_proxy.
OUT = src/bin/Debug/net48
TESTOUT = tests/bin/Debug/net48
RUN = $(CURDIR)/.run
USBHANDLER_PID = 0946
PORT = 8765
NUGET = $(shell dotnet nuget locals global-packages --list | sed 's/^global-packages: //')

.PHONY: build test run

# $(call stubs,folder): the native stand-ins, where Mono looks for them beside the assemblies.
stubs = gcc -shared -fPIC -o $(1)/libuser32.so stubs/user32.c && gcc -shared -fPIC -o '$(1)/\usbhandler.dll' stubs/usbhandler.c

build:
	dotnet build src/Zalbeza.csproj
	$(call stubs,$(OUT))

test: build
	dotnet build tests/Zalbeza.Tests.csproj
	$(call stubs,$(TESTOUT))
	rm -rf .test && mkdir -p .test/desktop
	cd $(TESTOUT) && XDG_CONFIG_HOME=$(CURDIR)/.test/config XDG_DESKTOP_DIR=$(CURDIR)/.test/desktop xvfb-run -a mono $(NUGET)xunit.runner.console/2.9.3/tools/net48/xunit.console.exe Zalbeza.Tests.dll -noshadow

# The phone's flash holds one old firmware file; the server offers a new one for each model,
# and those upgrade.kt files are also there to pick with Browse Files.
run: build
	rm -rf $(RUN) && mkdir -p $(RUN)/flash $(RUN)/firmware $(RUN)/desktop
	echo old firmware > $(RUN)/flash/old.bin
	head -c 300000 /dev/urandom > $(RUN)/firmware/fw.bin && echo dsp 2.1 > $(RUN)/firmware/dsp.bin
	cd $(RUN)/firmware && python3 -m zipfile -c ../firmware.zip fw.bin dsp.bin
	for model in 300:KONF 300w:K300WA 300m:K300MA; do \
	  dir=$(RUN)/server/download/zalbeza_$${model%%:*}; mkdir -p $$dir; \
	  { printf $${model#*:}; cat $(RUN)/firmware.zip; } > $$dir/upgrade.kt; echo 2.1 > $$dir/version.txt; \
	done
	python3 stubs/download_server.py $(PORT) $(RUN)/server & server=$$!; \
	cd $(OUT) && XDG_CONFIG_HOME=$(RUN)/config XDG_DESKTOP_DIR=$(RUN)/desktop USBHANDLER_PID=$(USBHANDLER_PID) USBHANDLER_FLASH=$(RUN)/flash \
	  http_proxy=http://127.0.0.1:$(PORT) mono Zalbeza.exe; status=$$?; kill $$server; exit $$status
