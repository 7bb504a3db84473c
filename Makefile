# PREFIX holds the src/ to serve (the tests serve a copy).
PREFIX ?= $(CURDIR)
export PATH := $(CURDIR)/stubs:$(PATH)

build: src/bin/Telerik.Web.UI.dll src/App_Data/passwords.db

src/bin/Telerik.Web.UI.dll: stubs/Telerik.Web.UI.vb
	mkdir -p src/bin
	vbnc -target:library -out:$@ -rootnamespace:Telerik.Web.UI -r:System.Web.dll -r:System.Data.dll -r:System.Core.dll $<

src/App_Data/passwords.db:
	sqlite3 $@ < src/App_Data/schema.sql
	sqlite3 $@ < stubs/sample-data.sql

run: build
	mkdir -p $(PREFIX)/.nginx
	trap 'kill 0' INT TERM EXIT; \
	/usr/bin/python3 -u -m smtpd -n -c DebuggingServer 127.0.0.1:2525 & \
	fastcgi-mono-server4 /applications=/:$(PREFIX)/src /socket=tcp:127.0.0.1:9000 & \
	nginx -p $(PREFIX)/ -c $(CURDIR)/stubs/nginx.conf

test: build
	/usr/bin/python3 -m pytest -q tests

.PHONY: build run test
