# Builds the program and the stand-ins from stubs/, runs the tests, starts the setup window, runs the example.
RUN := $(CURDIR)/run
EXE := $(CURDIR)/TradeObjTest/bin/Debug/net48/TradeObjTest.exe
MONO_ENV := LD_PRELOAD=$(RUN)/kernel32.so MONO_IOMAP=all

.PHONY: build stubs test start example
build: stubs
	dotnet build TradeObjTest/TradeObjTest.csproj

stubs: $(RUN)/kernel32.so $(RUN)/DLL/apiKGIAP.dll $(RUN)/DLL/broker.txt $(RUN)/DownLoad/xqapikgi.exe

$(RUN)/kernel32.so: stubs/kernel32.c
	mkdir -p $(@D) && gcc -shared -fPIC -O2 -o $@ $< -ldl

$(RUN)/DLL/apiKGIAP.dll: stubs/apiKGIAP.c
	mkdir -p $(@D) && gcc -shared -fPIC -O2 -o $@ $< -lcjson -ldl

$(RUN)/DLL/broker.txt: stubs/broker.txt
	mkdir -p $(@D) && cp $< $@

$(RUN)/DownLoad/xqapikgi.exe: stubs/xqapikgi.exe
	mkdir -p $(@D) && cp $< $@

test: stubs
	$(MONO_ENV) xvfb-run -a dotnet test tests/TradeObjTest.Tests.csproj

start: build
	bash stubs/install-platform.sh $${EDITION:-DA} $(RUN)/$${EDITION:-DA}
	cd $(RUN) && $(MONO_ENV) mono $(EXE)

example: build
	mcs -out:$(dir $(EXE))Example.exe -r:$(EXE) example/Example.cs
	cd $(RUN) && $(MONO_ENV) mono $(dir $(EXE))Example.exe
