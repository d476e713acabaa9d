# make: build the site into build/site; make run: serve it at http://127.0.0.1:8080/; make test: the tests on a fresh site and database
BUILD = $(CURDIR)/build
SITE = $(BUILD)/site
DB = $(BUILD)/cms.db
REFS = -r:System.Web.dll -r:System.Data.dll -r:System.Drawing.dll -r:System.Configuration.dll -r:System.Xml.dll -r:System.Core.dll -r:$(SITE)/bin/Interop.ADOX.dll

all: $(SITE)/bin/cms.dll $(BUILD)/SqlServer.exe
	cp -ru site/. $(SITE)/

$(SITE)/bin/Interop.ADOX.dll: $(wildcard stubs/ADOX/*.cs)
	mkdir -p $(SITE)/bin
	mcs -target:library -out:$@ $^

$(SITE)/bin/cms.dll: $(shell find src host -name '*.cs') $(SITE)/bin/Interop.ADOX.dll
	mcs -target:library -nowarn:618,612,169,414,219,168 -out:$@ $(REFS) $(filter %.cs,$^)

$(BUILD)/SqlServer.exe: $(wildcard stubs/SqlServer/*.cs)
	mkdir -p $(BUILD)
	mcs -out:$@ -r:System.Data.dll -r:Mono.Data.Sqlite.dll $^

start: all
	mono $(BUILD)/SqlServer.exe $(DB) > $(BUILD)/sqlserver.log 2>&1 & echo $$! > $(BUILD)/sqlserver.pid
	MONO_MANAGED_WATCHER=disabled fastcgi-mono-server4 /applications=/:$(SITE) /socket=tcp:127.0.0.1:9000 > $(BUILD)/fastcgi.log 2>&1 & echo $$! > $(BUILD)/fastcgi.pid
	mkdir -p $(BUILD)/nginx
	nginx -p $(BUILD)/ -c $(CURDIR)/nginx.conf -e $(BUILD)/nginx/error.log
	for i in $$(seq 60); do curl -sf -o /dev/null http://127.0.0.1:8080/install/default.aspx && break; sleep 1; done

stop:
	-nginx -p $(BUILD)/ -c $(CURDIR)/nginx.conf -e $(BUILD)/nginx/error.log -s stop
	-kill $$(cat $(BUILD)/fastcgi.pid) $$(cat $(BUILD)/sqlserver.pid)

run: start
	@echo "site: http://127.0.0.1:8080/  (make stop ends it)"

test:
	rm -rf $(SITE) $(DB)
	$(MAKE) start
	SITE_DIR=$(SITE) DB_FILE=$(DB) dotnet test tests; s=$$?; $(MAKE) stop; exit $$s

.PHONY: all start stop run test
